/*
 * Drives the star map UI. Show builds one button per star, parented to that star and picked from
 * four corner prefabs by screen quadrant. Clicking an unlocked star stores it and runs
 * Co_OpenStar, which shows only that star's planetary system, plays OpenStar on this page and on
 * Map3dPage together, and after 1.1 s creates mission buttons at the missions' projected screen
 * points. Back runs Co_OpenGalaxy, which reverses this. A mission's start button slides out the
 * HUD and this page, then loads SeedRunnerLevel once this page's out-transition ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MapPage : TransitionPage
{
	public GameObject StarButtonTlPrefab;
	public GameObject StarButtonTrPrefab;
	public GameObject StarButtonBrPrefab;
	public GameObject StarButtonBlPrefab;
	public GameObject MissionButtonTlPrefab;
	public GameObject MissionButtonTrPrefab;
	public GameObject MissionButtonBrPrefab;
	public GameObject MissionButtonBlPrefab;
	public Button BackButton;
	public Text Instructions;

	/// <summary>
	/// Set by Star_Click and cleared by Back_Click; Co_OpenStar and CreateMissionButtons read it,
	/// so it must be set before either runs.
	/// </summary>
	private Star m_CurrentStar;
	/// <summary>
	/// Both lists hold only buttons this page instantiated; the Destroy methods empty them, and
	/// Hide calls both methods.
	/// </summary>
	private List<Button> m_StarButtons = new List<Button>();
	private List<MissionButton> m_MissionButtons = new List<MissionButton>();

	public MapPage()
	{
	}

	// Public
	protected override void Awake()
	{
		base.Awake();
		BackButton.onClick.AddListener(Back_Click);
		PageTransition.Add(TransitionType.Top, Instructions.transform, true, true);
		PageTransition.Add(TransitionType.Bottom, BackButton.transform, true, true);
		PageTransition.InLength = 0.5f;
		PageTransition.OutLength = 0.5f;
	}

	public override void Show()
	{
		base.Show();
		CreateStarButtons();
		BackButton.gameObject.SetActive(false);
		// Normalized time 1 shows the galaxy view at once, with no zoom animation.
		GetComponent<Animator>().Play("OpenGalaxy", 0, 1);
	}

	public override void Hide()
	{
		base.Hide();
		DestroyStarButtons();
		DestroyMissionButtons();
	}

	// Private
	private void CreateStarButtons()
	{
		// Clearing first keeps a repeated Show from stacking a second set of buttons.
		DestroyStarButtons();
		
		foreach (Star star in Core.Instance.Stars)
		{
			GameObject starButtonPrefab;

			Vector3 starButtonPosition = star.GetComponent<RectTransform>().position;
			// Star positions are compared with the screen midpoints as pixels, and larger y is
			// higher. For example, on a 1920x1080 screen a star at (400, 800) has x < 960 and y >
			// 540, so it gets the top-left prefab.
			if (starButtonPosition.x < Screen.width / 2f)
			{
				if (starButtonPosition.y > Screen.height / 2f)
				{
					starButtonPrefab = StarButtonTlPrefab;
				}
				else
				{
					starButtonPrefab = StarButtonBlPrefab;
				}
			}
			else
			{
				if (starButtonPosition.y > Screen.height / 2f)
				{
					starButtonPrefab = StarButtonTrPrefab;
				}
				else
				{
					starButtonPrefab = StarButtonBrPrefab;
				}
			}

			GameObject starButtonGo = (GameObject)Instantiate(starButtonPrefab);
			Button starButton = starButtonGo.GetComponent<Button>();
			RectTransform starButtonRect = starButton.GetComponent<RectTransform>();
			starButtonGo.GetComponent<StarButton>().NameText.text = star.name;
			starButtonGo.GetComponent<StarButton>().Lock.enabled = star.Locked;
			// Passing false keeps the prefab's local layout, so the button sits at the same offset
			// from every star.
			starButtonGo.transform.SetParent(star.transform, false);

			// The closure captures this copy, so each button's listener refers to its own star.
			Star tmpStar = star;
			starButton.onClick.AddListener(() => Star_Click(tmpStar));
			m_StarButtons.Add(starButton);
		}
	}

	private void DestroyStarButtons()
	{
		foreach (Button starButton in m_StarButtons)
		{
			Destroy(starButton.gameObject);
		}
		m_StarButtons.Clear();
	}

	private void CreateMissionButtons()
	{
		DestroyMissionButtons();
		
		Transform missionsTransform = transform.FindChild("Missions");
		
		foreach (Mission mission in m_CurrentStar.PlanetarySystem.Missions)
		{
			GameObject missionButtonPrefab;
			
			// Each mission's world position is projected through the game camera. The result is
			// used both to pick the prefab quadrant and as the button's position.
			Vector3 missionButtonPosition = Core.Instance.GameCamera.WorldToScreenPoint(mission.transform.position);
			if (missionButtonPosition.x < Screen.width / 2f)
			{
				if (missionButtonPosition.y > Screen.height / 2f)
				{
					missionButtonPrefab = MissionButtonTlPrefab;
				}
				else
				{
					missionButtonPrefab = MissionButtonBlPrefab;
				}
			}
			else
			{
				if (missionButtonPosition.y > Screen.height / 2f)
				{
					missionButtonPrefab = MissionButtonTrPrefab;
				}
				else
				{
					missionButtonPrefab = MissionButtonBrPrefab;
				}
			}
			
			GameObject missionButtonGo = (GameObject)Instantiate(missionButtonPrefab);
			MissionButton missionButton = missionButtonGo.GetComponent<MissionButton>();
			Button missionButtonButton = missionButton.GetComponent<Button>();
			RectTransform missionButtonRect = missionButtonButton.GetComponent<RectTransform>();
			missionButtonGo.GetComponent<MissionButton>().NameText.text = mission.name;
			missionButtonGo.GetComponent<MissionButton>().FlavorText.text = mission.FlavorText;
			missionButtonGo.GetComponent<MissionButton>().Lock.enabled = mission.Locked;
			missionButtonGo.GetComponent<MissionButton>().Attention.SetActive(mission.Attention);
			missionButtonGo.transform.SetParent(missionsTransform, false);
			missionButtonGo.transform.position = missionButtonPosition;
			// Normalized time 1 starts each callout in its fully closed pose.
			missionButton.Callout.GetComponent<Animator>().Play("callout_close", 0, 1);
			
			Mission tmpMission = mission;
			// The whole button toggles the callout, and the inner StartButton launches the
			// mission; both capture the same button and mission.
			missionButtonButton.onClick.AddListener(() => MissionCallout_Click(missionButton, tmpMission));
			missionButton.StartButton.onClick.AddListener(() => MissionStart_Click(missionButton, tmpMission));
			m_MissionButtons.Add(missionButton);
		}
	}

	private void DestroyMissionButtons()
	{
		foreach (MissionButton missionButton in m_MissionButtons)
		{
			Destroy(missionButton.gameObject);
		}
		m_MissionButtons.Clear();
	}

	protected override void Update()
	{
		base.Update();
	}

	public void Star_Click(Star star)
	{
		if (star.Locked)
		{
			return;
		}

		m_CurrentStar = star;
		// Both coroutines are stopped first, so a click during an animation does not leave two
		// view changes running. Stopping by name only works because they are started by name.
		StopCoroutine("Co_OpenGalaxy");
		StopCoroutine("Co_OpenStar");
		StartCoroutine("Co_OpenStar");
	}

	public void MissionCallout_Click(MissionButton missionButton, Mission mission)
	{
		if (mission.Locked)
		{
			return;
		}
		
		// Opening one callout closes every other open callout, so at most one is open at a time.
		if (missionButton.CalloutOpen)
		{
			missionButton.CalloutOpen = false;
			missionButton.Callout.GetComponent<Animator>().Play("callout_close", 0, 1);
		}
		else
		{
			missionButton.CalloutOpen = true;
			missionButton.Callout.GetComponent<Animator>().Play("callout_open");
			
			foreach (MissionButton mb in m_MissionButtons)
			{
				if (mb != missionButton && mb.CalloutOpen)
				{
					mb.CalloutOpen = false;
					mb.Callout.GetComponent<Animator>().Play("callout_close", 0, 1);
				}
			}
		}
	}

	public void MissionStart_Click(MissionButton missionButton, Mission mission)
	{
		if (mission.Locked)
		{
			return;
		}
		// Starting from the map always includes the eat-food stage; only the cheat path in
		// MapLevel can turn it off.
		mission.PlayEatFoodStage = true;
		StartMission(mission);
	}

	public void StartMission(Mission mission)
	{
		Core.Instance.CurrentMission = mission;

		// Slide out
		HudPage hudPage = Core.Instance.PageSet.GetPage<HudPage>();
		hudPage.SetupMapTransition();
		hudPage.TransitionOut();
		TransitionOut();
		// The handler is added after TransitionOut is called and runs when that out-transition
		// finishes.
		TransitionOutEnd += new PageEventHandler(LoadSeedRunner_TransitionOutEnd);
	}

	private void LoadSeedRunner_TransitionOutEnd(Page page)
	{
		// Unsubscribing before the load keeps a later out-transition of this page from loading the
		// level again.
		TransitionOutEnd -= new PageEventHandler(LoadSeedRunner_TransitionOutEnd);
		Core.Instance.LoadLevel<SeedRunnerLevel>();
	}

	public void Back_Click()
	{
		Debug.Log(string.Format("Back clicked"));
		m_CurrentStar = null;
		StopCoroutine("Co_OpenGalaxy");
		StopCoroutine("Co_OpenStar");
		StartCoroutine("Co_OpenGalaxy");
	}

	private IEnumerator Co_OpenStar()
	{
		// Input stays off for the fixed 1.1 s wait, so the view cannot change partway through.
		PageSet.InputEnabled = false;
		m_CurrentStar.PlanetarySystem.gameObject.SetActive(true);
		foreach (Star star in Core.Instance.Stars)
		{
			if (star == m_CurrentStar)
			{
				continue;
			}
			star.PlanetarySystem.gameObject.SetActive(false);
		}
		Animator mapPageAnimator = GetComponent<Animator>();
		Animator map3dPageAnimator = PageSet.GetPage<Map3dPage>().GetComponent<Animator>();
		mapPageAnimator.Play("OpenStar");
		map3dPageAnimator.Play("OpenStar");
		yield return new WaitForSeconds(1.1f);
		PageSet.InputEnabled = true;
		BackButton.gameObject.SetActive(true);
		// Mission buttons are built only after the wait, so their projections use where the camera
		// is once the animation ends.
		CreateMissionButtons();
	}

	private IEnumerator Co_OpenGalaxy()
	{
		PageSet.InputEnabled = false;
		// Mission buttons go first, so none are left floating while the view zooms out.
		DestroyMissionButtons();
		Animator mapPageAnimator = GetComponent<Animator>();
		Animator map3dPageAnimator = PageSet.GetPage<Map3dPage>().GetComponent<Animator>();
		mapPageAnimator.Play("OpenGalaxy");
		map3dPageAnimator.Play("OpenGalaxy");
		yield return new WaitForSeconds(1.1f);
		// Planetary systems are hidden only after the wait, so the selected one stays visible
		// during the OpenGalaxy animation.
		foreach (Star star in Core.Instance.Stars)
		{
			star.PlanetarySystem.gameObject.SetActive(false);
		}
		PageSet.InputEnabled = true;
		BackButton.gameObject.SetActive(false);
	}
}
