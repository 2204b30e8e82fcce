/*
 * Pause menu: Show pauses the game, and Hide unpauses it unless Help was chosen, which opens
 * HelpPage as a dialog and keeps the game paused. Quit plays the out-animation, pops the page,
 * unpauses, and then either reloads the UI when already in the map level or loads MapLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PausePage : TransitionPage
{
	public Button Resume;
	public Button Help;
	public Button QuitLevel;
	public Button ExitGame;

	/// <summary>
	/// Show resets this to true, so only the Help path in the current showing skips the unpause.
	/// </summary>
	private bool m_UnpauseOnHide = true;

	public PausePage()
	{
	}

	// Public
	protected override void Awake()
	{
		base.Awake();
		EnableBackKey = true;
		Resume.onClick.AddListener(Resume_Click);
		Help.onClick.AddListener(Help_Click);
		QuitLevel.onClick.AddListener(QuitLevel_Click);
		ExitGame.onClick.AddListener(ExitGame_Click);

		Animator animator = GetComponent<Animator>();
		// The animator transition is added only when an enabled Animator is present.
		if (animator != null && animator.enabled)
		{
			PageTransition.Add(GetComponent<Animator>(), "Open", "Close");
		}
	}

	public override void Show()
	{
		base.Show();
		Core.Instance.Paused = true;
		m_UnpauseOnHide = true;
	}

	public override void Hide()
	{
		base.Hide();
		if (m_UnpauseOnHide)
		{
			Core.Instance.Paused = false;
		}
	}

	protected override void OnBack()
	{
		base.OnBack();
	}

	public void Resume_Click()
	{
		OnBack();
	}

	public void Help_Click()
	{
		// This is cleared before switching, so the Hide that runs when leaving for Help keeps the
		// game paused.
		m_UnpauseOnHide = false;
		TransitionToDialog<HelpPage>(true);
	}

	public void QuitLevel_Click()
	{
		StartCoroutine("Co_QuitLevel");
	}

	private IEnumerator Co_QuitLevel()
	{
		// The close animation finishes before the page pops and the game unpauses, so the level
		// change does not cut it off.
		yield return StartCoroutine(PageTransition.AnimateOutEnumerator());
		Pop();
		Core.Instance.Paused = false;
		if (Core.Instance.CurrentLevel is MapLevel)
		{
			Core.Instance.LoadUI();
		}
		else
		{
			Core.Instance.LoadLevel<MapLevel>();
		}
	}

	public void ExitGame_Click()
	{
		Application.Quit();
	}
}
