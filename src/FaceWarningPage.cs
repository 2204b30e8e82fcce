/*
 * Instructions page shown when the face is lost. It pauses the game while visible and waits until
 * a face is detected. It then shows a confirmation, plays an optional sound and pops itself after
 * two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FaceWarningPage : InstructionsPage
{
	public AudioClip ConfirmationSound;
	
	private Image m_Confirmation;
	
	protected override void Awake()
	{
		base.Awake();
		
		m_Confirmation = this.transform.FindChild("gesture image/Confirmation").GetComponent<Image>();
	}
	
	public override void Show ()
	{
		base.Show ();
		
		m_Confirmation.gameObject.SetActive(false);
		
		// Hide clears this pause, so each Show needs a matching Hide or the game stays paused.
		Core.Instance.Paused = true;
	}
	
	public override void Hide ()
	{
		base.Hide ();
		
		Core.Instance.Paused = false;
	}
	
	protected override void OnTransitionInEnd ()
	{
		base.OnTransitionInEnd ();
		
		StopCoroutine("Co_WaitForFace");
		StartCoroutine("Co_WaitForFace");
	}
	
	private IEnumerator Co_WaitForFace()
	{
		yield return StartCoroutine(TransitionPage.WaitForUnscaledSecondsEnumerator(1f));
		
		while (!Core.Instance.RealSense.FaceDetected)
		{
			yield return null;
		}
		
		m_Confirmation.gameObject.SetActive(true);
		if (ConfirmationSound != null) AudioManager.Instance.UI.Play(ConfirmationSound);
		
		yield return StartCoroutine(TransitionPage.WaitForUnscaledSecondsEnumerator(2f));
		
		TransitionToPop();
	}
}
