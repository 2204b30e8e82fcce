/*
 * Instructions page that waits until the sensor reports a valid head position. It then shows a
 * confirmation mark, plays an optional sound and pops itself after two seconds. While waiting, it
 * keeps the field-of-view warning page visible. With debugging enabled, pressing Space skips the
 * wait.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FaceRecognitionPage : InstructionsPage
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
	}

	protected override void OnTransitionInEnd ()
	{
		base.OnTransitionInEnd ();

		// Stopping first keeps a repeated transition from running two waits at once.
		StopCoroutine("Co_WaitForHead");
		StartCoroutine("Co_WaitForHead");
	}

	private IEnumerator Co_WaitForHead()
	{
		Core.Instance.PageSet.GetPage<FovWarningPage>().StayVisible = true;
		yield return new WaitForSeconds(1f);

		while (!Core.Instance.RealSense.HeadPosValid && (!Core.Instance.EnableDebugging || !Input.GetKeyDown(KeyCode.Space)))
		{
			yield return null;
		}

		m_Confirmation.gameObject.SetActive(true);
		if (ConfirmationSound != null) AudioManager.Instance.UI.Play(ConfirmationSound);

		yield return new WaitForSeconds(2f);
		Core.Instance.PageSet.GetPage<FovWarningPage>().StayVisible = false;

		TransitionToPop();
	}
}
