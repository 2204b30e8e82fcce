/*
 * Instruction page that waits for a hand before leaving. After the transition in, a coroutine
 * waits one scaled second, then polls each frame until RealSense reports a hand or, with debugging
 * on, Space is pressed; it then shows the confirmation image, plays the optional sound, waits two
 * seconds and pops the page.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;



public class HandRecognitionPage : InstructionsPage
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
    }

    protected override void OnTransitionInEnd()
    {
        base.OnTransitionInEnd();

        // Stopping by name first keeps a repeated transition from running two waits at once.
        StopCoroutine("Co_WaitForHand");
        StartCoroutine("Co_WaitForHand");
    }

    IEnumerator Co_WaitForHand()
    {
        yield return new WaitForSeconds(1.0f);

        while(!Core.Instance.RealSense.HandDetected && (!Core.Instance.EnableDebugging || !Input.GetKeyDown(KeyCode.Space)))
        {
            yield return null;
        }

        m_Confirmation.gameObject.SetActive(true);
        if(ConfirmationSound != null)
        {
            AudioManager.Instance.UI.Play(ConfirmationSound);
        }

        yield return new WaitForSeconds(2.0f);

        TransitionToPop();
    }
}
