using System;
using UnityEngine;

/// <summary>
/// The part of an animation clip that shows some parts of a page and hides the others: on entering
/// its state, each part's CanvasGroup is made visible and interactable, or hidden.
/// </summary>
public class ShowParts : StateMachineBehaviour
{
    readonly string[] m_Parts;
    readonly string[] m_Shown;

    /// <summary>
    /// The parts are named objects on or under the animator's object, each with a CanvasGroup.
    /// </summary>
    public ShowParts(string[] parts, params string[] shown)
    {
        m_Parts = parts;
        m_Shown = shown;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (CanvasGroup group in animator.GetComponentsInChildren<CanvasGroup>(true))
        {
            if (Array.IndexOf(m_Parts, group.name) >= 0)
            {
                bool shown = Array.IndexOf(m_Shown, group.name) >= 0;
                group.alpha = shown ? 1f : 0f;
                group.interactable = shown;
            }
        }
    }
}
