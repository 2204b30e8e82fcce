/*
 * Page that fades its whole transform in and out; its Back button pops it through TransitionToPop.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPage : TransitionPage
{
	public Button Back;

	public PrivacyPage()
	{
	}
	
	// Public
	protected override void Awake()
	{
		base.Awake();
		Back.onClick.AddListener(Back_Click);
		PageTransition.Add(TransitionType.Fade, transform, true, true);
	}

	public override void Show()
	{
		base.Show();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public void Back_Click()
	{
		TransitionToPop();
	}
}
