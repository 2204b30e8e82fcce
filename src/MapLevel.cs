/*
 * Runs the map level's page flow. On start, if the HUD is already current, it only plays the map
 * transition and pushes the two map pages. Otherwise it pushes the FOV warning and HUD, resets
 * missions, and then either pushes the map pages at once (quick play) or runs a chain: cutscene,
 * pre-login dialogue, login, post-login dialogue, then the map pages. Each step is linked by a
 * TransitionOutEnd handler that removes itself before wiring the next. Update handles Escape for
 * pausing and, with cheats on, the R and S keys.
 */
using UnityEngine;

public class MapLevel : Level
{
	public Dialogue PreLoginDialogue;
	public Dialogue PostLoginDialogue;
	public Mission QuickMission;

	public MapLevel()
	{
	}

	// Public
	public override void StartLevel()
	{
		// With the HUD already on top, the flow skips the warning, the intro and the mission
		// reset, and slides the HUD in with the map transition.
		HudPage hudPage = Core.Instance.PageSet.GetPage<HudPage>();
		if (hudPage == Core.Instance.PageSet.CurrentPage)
		{
			hudPage.SetupMapTransition();
			hudPage.TransitionIn();
			Core.Instance.PageSet.GetPage<MapPage>().Push();
			Core.Instance.PageSet.GetPage<Map3dPage>().Push();
		}
		else
		{
			Core.Instance.PageSet.GetPage<FovWarningPage>().Push();
			hudPage.SetupIntroTransition();
			hudPage.Push();
			if (Core.Instance.EnableQuickPlay)
			{
				Core.Instance.PageSet.GetPage<MapPage>().Push();
				Core.Instance.PageSet.GetPage<Map3dPage>().Push();
			}
			else
			{
				CutscenePage cutscenePage = Core.Instance.PageSet.GetPage<CutscenePage>();
				// The first link of the chain; each handler below unsubscribes itself, so a later
				// push of the same page does not re-run that step.
				cutscenePage.TransitionOutEnd += new PageEventHandler(CutscenePage_TransitionOutEnd);
				cutscenePage.Push();
			}
			// Missions are reset only on this fresh-entry branch, while food is reset on both
			// branches.
			Core.Instance.ResetMissions();
		}
		Core.Instance.ResetFood();
		base.StartLevel();
	}

	public override void EndLevel()
	{
		// The level can end partway through the chain, so all four handlers are removed. Removing
		// a delegate that is not subscribed does nothing, and a new PageEventHandler for the same
		// method and target compares equal, so this matches the earlier +=.
		Core.Instance.PageSet.GetPage<CutscenePage>().TransitionOutEnd -= new PageEventHandler(CutscenePage_TransitionOutEnd);
		Core.Instance.PageSet.GetPage<DialoguePage>().TransitionOutEnd -= new PageEventHandler(PreLoginDialogue_TransitionOutEnd);
		Core.Instance.PageSet.GetPage<DialoguePage>().TransitionOutEnd -= new PageEventHandler(PostLoginDialogue_TransitionOutEnd);
		Core.Instance.PageSet.GetPage<LoginPage>().TransitionOutEnd -= new PageEventHandler(LoginPage_TransitionOutEnd);
		PageSet pageSet = Core.Instance.PageSet;
		// Pops only while the top page is a map, 3D map or login page, and stops at the first page
		// of any other type.
		while (pageSet.CurrentPage is MapPage || pageSet.CurrentPage is Map3dPage || pageSet.CurrentPage is LoginPage)
		{
			Core.Instance.PageSet.Pop();
		}
		base.EndLevel();
	}

	// Private
	private void CutscenePage_TransitionOutEnd(Page page)
	{
		Core.Instance.PageSet.GetPage<CutscenePage>().TransitionOutEnd -= new PageEventHandler(CutscenePage_TransitionOutEnd);
		DialoguePage dialoguePage = Core.Instance.PageSet.GetPage<DialoguePage>();
		dialoguePage.Dialogue = PreLoginDialogue;
		dialoguePage.TransitionOutEnd += new PageEventHandler(PreLoginDialogue_TransitionOutEnd);
		dialoguePage.Push();
	}

	private void PreLoginDialogue_TransitionOutEnd(Page page)
	{
		Core.Instance.PageSet.GetPage<DialoguePage>().TransitionOutEnd -= new PageEventHandler(PreLoginDialogue_TransitionOutEnd);
		LoginPage loginPage = Core.Instance.PageSet.GetPage<LoginPage>();
		loginPage.TransitionOutEnd += new PageEventHandler(LoginPage_TransitionOutEnd);
		loginPage.Push();
	}

	private void LoginPage_TransitionOutEnd(Page page)
	{
		Core.Instance.PageSet.GetPage<LoginPage>().TransitionOutEnd -= new PageEventHandler(LoginPage_TransitionOutEnd);
		DialoguePage dialoguePage = Core.Instance.PageSet.GetPage<DialoguePage>();
		dialoguePage.Dialogue = PostLoginDialogue;
		dialoguePage.TransitionOutEnd += new PageEventHandler(PostLoginDialogue_TransitionOutEnd);
		dialoguePage.Push();
	}

	private void PostLoginDialogue_TransitionOutEnd(Page page)
	{
		Core.Instance.PageSet.GetPage<DialoguePage>().TransitionOutEnd -= new PageEventHandler(PostLoginDialogue_TransitionOutEnd);
		Core.Instance.PageSet.GetPage<MapPage>().Push();
		Core.Instance.PageSet.GetPage<Map3dPage>().Push();
	}

	protected override void Update()
	{
		base.Update();
		// While paused, neither Escape nor the cheat keys are read.
		if (Core.Instance.Paused)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is ignored during the cutscene, so the pause dialog cannot open over it.
			if (!(Core.Instance.PageSet.CurrentPage is CutscenePage))
			{
				Core.Instance.PageSet.GetPage<PausePage>().PushDialog();
			}
		}
		else if (Core.Instance.EnableCheats)
		{
			if (Input.GetKeyDown(KeyCode.R) && QuickMission != null)
			{
				// Cheat R starts QuickMission directly; holding Shift skips the eat-food stage.
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					QuickMission.PlayEatFoodStage = false;
				}
				else
				{
					QuickMission.PlayEatFoodStage = true;
				}
				Core.Instance.PageSet.GetPage<MapPage>().StartMission(QuickMission);
			}
			else if (Input.GetKeyDown(KeyCode.S))
			{
				// Cheat S adds 5 shields, or removes 5 with Shift held.
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					Core.Instance.ModifyShields(-5);
				}
				else
				{
					Core.Instance.ModifyShields(5);
				}
			}
		}
	}
}
