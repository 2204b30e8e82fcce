/*
 * Page whose Show jumps its animator straight to the final frame of OpenGalaxy.
 */
using UnityEngine;

public class Map3dPage : TransitionPage
{
	public Map3dPage()
	{
	}

	// Public
	public override void Show()
	{
		base.Show();
		GetComponent<Animator>().Play("OpenGalaxy", 0, 1);
	}

	public override void Hide()
	{
		base.Hide();
	}
}
