/*
 * Full-screen message page that slides right to left; its Continue button pops it through
 * TransitionToPop.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class OutroPage : TransitionPage
{
	public OutroPage()
	{
	}

	// Public
	protected override void Awake()
	{
		base.Awake();
		// Requires a child named Continue that has a Button, and SetMessage requires
		// Background/Text.
		Button continueButton = transform.FindChild("Continue").GetComponent<Button>();
		continueButton.onClick.AddListener(Continue_Click);

		PageTransition.Add(TransitionType.RightToLeft, transform, true, true);
	}

	public void SetMessage(string message)
	{
		Text messageText = transform.FindChild("Background/Text").GetComponent<Text>();
		// Turns each literal backslash-n pair into a real line break, so a message typed as A\nB
		// shows on two lines.
		messageText.text = message.Replace("\\n", '\n'.ToString());
	}

	public void Continue_Click()
	{
		TransitionToPop();
	}
}
