/*
 * A stage that runs its intro as a coroutine. It pushes the cutscene page and waits for it to
 * transition both in and out. It then pushes the intro page with Message and plays MessageSound
 * once that page is in. It waits until the page transitions out, then ends the stage.
 */
using UnityEngine;
using System.Collections;

public class IntroStage : Stage {
    public string Message = string.Empty;
    public AudioClip MessageSound;

	public override void StartStage() {
		base.StartStage();

        StartCoroutine(PlayIntro());
	}

	public override void EndStage() {
		base.EndStage();
	}

    private IEnumerator PlayIntro() {
        // One counter is shared by both the in-end and out-end events and is reset before each
        // wait, so each wait loop counts events only from its own phase.
        int transitionCount = 0;
        var transitionHandler = new PageEventHandler((Page page) => {
            transitionCount++;
            return;
        });

        // Transition into the cutscene page
        var cutscenePage = Core.Instance.PageSet.GetPage<CutscenePage>();
        transitionCount = 0;
        cutscenePage.TransitionInEnd += transitionHandler;
        cutscenePage.TransitionOutEnd += transitionHandler;
        Core.Instance.PageSet.Push(cutscenePage);
        // Waiting for two events means the cutscene page must finish transitioning in and then out
        // (pop itself) before the intro page is pushed.
        while (transitionCount < 2) { yield return null; }
        cutscenePage.TransitionInEnd -= transitionHandler;
        cutscenePage.TransitionOutEnd -= transitionHandler;

        // Transition in the intro page
        var introPage = Core.Instance.PageSet.GetPage<IntroPage>();
        transitionCount = 0;
        introPage.SetMessage(Message);
        introPage.TransitionInEnd += transitionHandler;
        introPage.TransitionOutEnd += transitionHandler;
        Core.Instance.PageSet.Push(introPage);
        while (transitionCount < 1) { yield return null; }
        AudioManager.Instance.UI.Play(MessageSound);

        // Maintain until a button click
        transitionCount = 0;
        // The only event left to count is the intro page's out-end, which comes after Continue
        // pops it.
        while (transitionCount < 1) { yield return null;  }
        introPage.TransitionInEnd -= transitionHandler;
        introPage.TransitionOutEnd -= transitionHandler;

        EndStage();
    }
}
