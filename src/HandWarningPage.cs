/*
 * Pausing variant of the hand page: Show pauses the game and Hide resumes it. After the transition
 * in, a coroutine waits for RealSense to report a hand, shows the confirmation, plays the optional
 * sound and pops the page. Its one and two second waits go through
 * WaitForUnscaledSecondsEnumerator, and it has no Space-key shortcut.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;



public class HandWarningPage : InstructionsPage
{
    public AudioClip ConfirmationSound;

    private Image m_Confirmation;

    protected override void Awake()
    {
        base.Awake();
        m_Confirmation = transform.FindChild("gesture image/Confirmation").GetComponent<Image>();
    }

    public override void Show()
    {
        base.Show();
        m_Confirmation.gameObject.SetActive(false);

        Core.Instance.Paused = true;
    }

    public override void Hide()
    {
        base.Hide();
        Core.Instance.Paused = false;
    }

    protected override void OnTransitionInEnd()
    {
        base.OnTransitionInEnd();

        // Stopped first so a repeated transition never runs two waits.
        StopCoroutine("Co_WaitForHand");
        StartCoroutine("Co_WaitForHand");
    }

    IEnumerator Co_WaitForHand()
    {
        yield return StartCoroutine(WaitForUnscaledSecondsEnumerator(1.0f));

        while(!Core.Instance.RealSense.HandDetected)
        {
            yield return null;
        }

        m_Confirmation.gameObject.SetActive(true);
        if(ConfirmationSound != null)
        {
            AudioManager.Instance.UI.Play(ConfirmationSound);
        }

        yield return StartCoroutine(WaitForUnscaledSecondsEnumerator(2.0f));

        TransitionToPop();
    }
}
