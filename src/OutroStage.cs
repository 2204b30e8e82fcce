/*
 * Plays the end-of-mission sequence as one coroutine, using a single counter that the closure
 * handler increments. It shows the outro message and plays a sound, then highlights the HUD time
 * until the player closes the message. It then slides the HUD out and shows the cutscene through
 * its in- and out-transitions. Finally it pops all pages and ends the stage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OutroStage : Stage
{
	public AudioClip MessageSound;
	public string Message = string.Empty;

	public OutroStage()
	{
	}

	public override void StartStage()
	{
		base.StartStage();
		StartCoroutine(PlayOutro());
	}

	public override void EndStage()
	{
		base.EndStage();
	}

	private IEnumerator PlayOutro()
	{
		int transitionCount = 0;
		// Every subscribed page event raises the same local counter, and each wait resets it to
		// zero before looping.
		PageEventHandler transitionHandler = delegate(Page page) { transitionCount++; };
		OutroPage outroPage = Core.Instance.PageSet.GetPage<OutroPage>();
		HudPage hudPage = Core.Instance.PageSet.GetPage<HudPage>();
		CutscenePage cutscenePage = Core.Instance.PageSet.GetPage<CutscenePage>();

		// Show outro page
		transitionCount = 0;
		outroPage.SetMessage(Message);
		outroPage.TransitionInEnd += transitionHandler;
		outroPage.TransitionOutEnd += transitionHandler;
		Core.Instance.PageSet.Push(outroPage);
		// The first event is the outro page's TransitionInEnd, which means the message is fully
		// shown.
		while (transitionCount < 1)
		{
			yield return null;
		}

		// Play outro sound
		AudioManager.Instance.UI.Play(MessageSound);

		// Highlight time in hud page
		hudPage.HighlightTime(true);

		// Wait for user to close outro page
		transitionCount = 0;
		// The outro page is already in, so the next counted event is its TransitionOutEnd, raised
		// once the player has pressed Continue.
		while (transitionCount < 1)
		{
			yield return null;
		}
		hudPage.HighlightTime(false);
		outroPage.TransitionInEnd -= transitionHandler;
		outroPage.TransitionOutEnd -= transitionHandler;

		// Slide out hud page
		transitionCount = 0;
		hudPage.TransitionOutEnd += transitionHandler;
		hudPage.SetupMapTransition();
		hudPage.TransitionToPop();
		while (transitionCount < 1)
		{
			yield return null;
		}
		// The handler is removed after each wait, so later events from that page are not counted
		// against the next step.
		hudPage.TransitionOutEnd -= transitionHandler;

		// Show cutscene
		transitionCount = 0;
		cutscenePage.TransitionInEnd += transitionHandler;
		cutscenePage.TransitionOutEnd += transitionHandler;
		Core.Instance.PageSet.Push(cutscenePage);
		// This waits for two events, the cutscene's in-transition end and its out-transition end,
		// so the sequence continues only after the cutscene finishes.
		while (transitionCount < 2)
		{
			yield return null;
		}
		cutscenePage.TransitionInEnd -= transitionHandler;
		cutscenePage.TransitionOutEnd -= transitionHandler;

		// Clean up
		Core.Instance.PageSet.PopAll();

		// Ends the stage only after every page has been popped.
		EndStage();
	}
}
