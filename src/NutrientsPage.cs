/*
 * Page whose two child panels, found by name, slide in from the left and right over half a second.
 */
using UnityEngine;

public class NutrientsPage : TransitionPage
{
	public NutrientsPage()
	{
	}
	
	// Public
	protected override void Awake()
	{
		base.Awake();
		PageTransition.InLength = 0.5f;
		PageTransition.OutLength = 0.5f;
		PageTransition.Add(TransitionType.Left, transform.FindChild("Nutrients Left"), true, true);
		PageTransition.Add(TransitionType.Right, transform.FindChild("Nutrients Right"), true, true);
	}
}
