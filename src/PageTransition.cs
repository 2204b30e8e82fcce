using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The elements a TransitionPage moves when it transitions in and out, in unscaled time, so pages
/// open and close while the game is paused.
/// </summary>
public class PageTransition
{
    class Element
    {
        public TransitionType Type;
        public Transform Target;
        public bool In;
        public bool Out;
        public Animator Animator;
        public string InTrigger;
        public string OutTrigger;
        public TransitionTransform InMark;
        public TransitionTransform StayMark;
        public TransitionTransform OutMark;
    }

    public float InLength = 0.5f;
    public float OutLength = 0.5f;

    List<Element> m_Elements = new List<Element>();

    /// <summary>
    /// Where each sliding element rests on screen, kept from the first time it is added, so an
    /// element added again while it is off screen still comes back to its place.
    /// </summary>
    Dictionary<Transform, Vector3> m_Homes = new Dictionary<Transform, Vector3>();

    public void Add(TransitionType type, Transform target, bool transitionIn, bool transitionOut)
    {
        if (target == null)
        {
            return;
        }

        if (!m_Homes.ContainsKey(target))
        {
            m_Homes[target] = target.localPosition;
        }
        m_Elements.Add(new Element { Type = type, Target = target, In = transitionIn, Out = transitionOut });
    }

    public void Add(Animator animator, string inTrigger, string outTrigger)
    {
        m_Elements.Add(new Element { Animator = animator, InTrigger = inTrigger, OutTrigger = outTrigger, In = true, Out = true });
    }

    public void Add(Transform target, TransitionTransform inT, TransitionTransform stayT, TransitionTransform outT)
    {
        m_Elements.Add(new Element { Target = target, InMark = inT, StayMark = stayT, OutMark = outT, In = true, Out = true });
    }

    public void Clear()
    {
        m_Elements.Clear();
    }

    public IEnumerator AnimateInEnumerator()
    {
        return Animate(true);
    }

    /// <summary>
    /// Plays only the out animation; the page stays where it is in the stack.
    /// </summary>
    public IEnumerator AnimateOutEnumerator()
    {
        return Animate(false);
    }

    IEnumerator Animate(bool transitionIn)
    {
        List<Element> elements = m_Elements.FindAll(e => transitionIn ? e.In : e.Out);
        float duration = 0f;
        foreach (Element e in elements)
        {
            if (e.Animator != null)
            {
                e.Animator.SetTrigger(transitionIn ? e.InTrigger : e.OutTrigger);
            }
            duration = System.Math.Max(duration, e.InMark != null ? (transitionIn ? e.InMark.Duration : e.OutMark.Duration) : (transitionIn ? InLength : OutLength));
        }

        // The end is always reported in a later frame than the start, even with nothing to move.
        float elapsed = 0f;
        do
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;
            foreach (Element e in elements)
            {
                Apply(e, transitionIn, duration > 0f ? elapsed / duration : 1f);
            }
        }
        while (elapsed < duration);
    }

    void Apply(Element e, bool transitionIn, float t)
    {
        t = Mathf.Clamp01(t);
        if (e.InMark != null)
        {
            Transform from = transitionIn ? e.InMark.Mark : e.StayMark.Mark;
            Transform to = transitionIn ? e.StayMark.Mark : e.OutMark.Mark;
            e.Target.position = Vector3.Lerp(from.position, to.position, t);
        }
        else if (e.Type == TransitionType.Fade && e.Target != null)
        {
            CanvasGroup group = e.Target.GetComponent<CanvasGroup>();
            if (group == null)
            {
                group = e.Target.gameObject.AddComponent<CanvasGroup>();
            }
            group.alpha = transitionIn ? t : 1f - t;
        }
        else if (e.Target != null)
        {
            Vector3 home = m_Homes[e.Target];
            Vector3 away = home + Offset(e.Type, transitionIn);
            e.Target.localPosition = transitionIn ? Vector3.Lerp(away, home, t) : Vector3.Lerp(home, away, t);
        }
    }

    static Vector3 Offset(TransitionType type, bool transitionIn)
    {
        switch (type)
        {
        case TransitionType.Top:
            return new Vector3(0f, Screen.height, 0f);
        case TransitionType.Bottom:
            return new Vector3(0f, -Screen.height, 0f);
        case TransitionType.Left:
            return new Vector3(-Screen.width, 0f, 0f);
        case TransitionType.Right:
            return new Vector3(Screen.width, 0f, 0f);
        default:
            return new Vector3(transitionIn ? Screen.width : -Screen.width, 0f, 0f);
        }
    }
}
