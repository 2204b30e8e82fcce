using System.Collections;
using UnityEngine;

/// <summary>
/// A page that transitions in when shown and out when closed. Transitions run in unscaled time,
/// and their end events are raised in a later frame than the call, also with nothing to move.
/// </summary>
public class TransitionPage : Page
{
    PageTransition m_PageTransition = new PageTransition();

    public event PageEventHandler TransitionInEnd;
    public event PageEventHandler TransitionOutEnd;

    public PageTransition PageTransition
    {
        get
        {
            return m_PageTransition;
        }
    }

    public override void Show()
    {
        base.Show();
        TransitionIn();
    }

    public void TransitionIn()
    {
        StartCoroutine(Co_TransitionIn());
    }

    /// <summary>
    /// Plays the out transition without popping the page.
    /// </summary>
    public void TransitionOut()
    {
        StartCoroutine(Co_TransitionOut(false));
    }

    /// <summary>
    /// Plays the out transition, then pops the page before TransitionOutEnd is raised.
    /// </summary>
    public void TransitionToPop()
    {
        StartCoroutine(Co_TransitionOut(true));
    }

    /// <summary>
    /// Closes this page, popping it when pop is set, then pushes the page T as a dialog.
    /// </summary>
    protected void TransitionToDialog<T>(bool pop) where T : Page
    {
        StartCoroutine(Co_TransitionToDialog(PageSet.GetPage<T>(), pop));
    }

    /// <summary>
    /// Pushes the page and ends once it has closed.
    /// </summary>
    public IEnumerator ShowPageEnumerator()
    {
        bool closed = false;
        PageEventHandler closedHandler = page => { closed = true; };
        TransitionOutEnd += closedHandler;
        Push();
        while (!closed)
        {
            yield return null;
        }
        TransitionOutEnd -= closedHandler;
    }

    public static IEnumerator WaitForUnscaledSecondsEnumerator(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }

    protected virtual void OnTransitionInEnd()
    {
        if (TransitionInEnd != null)
        {
            TransitionInEnd(this);
        }
    }

    protected virtual void OnBack()
    {
        TransitionToPop();
    }

    protected override void Update()
    {
        base.Update();

        if (EnableBackKey && PageSet.CurrentPage == this && Input.GetKeyDown(KeyCode.Escape))
        {
            OnBack();
        }
    }

    IEnumerator Co_TransitionIn()
    {
        yield return StartCoroutine(PageTransition.AnimateInEnumerator());
        OnTransitionInEnd();
    }

    IEnumerator Co_TransitionOut(bool pop)
    {
        yield return StartCoroutine(PageTransition.AnimateOutEnumerator());
        if (pop)
        {
            Pop();
        }
        if (TransitionOutEnd != null)
        {
            TransitionOutEnd(this);
        }
    }

    IEnumerator Co_TransitionToDialog(Page page, bool pop)
    {
        yield return StartCoroutine(PageTransition.AnimateOutEnumerator());
        if (pop)
        {
            Pop();
        }
        page.PushDialog();
    }
}
