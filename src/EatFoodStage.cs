/*
 * Runs the eat-food stage: on start it resets food, meters, shields and the alien, then
 * Co_PlayIntro brings in the HUD and nutrients pages, may show the mission's dialogue, and offers
 * a pair of foods. Each click runs Co_EatFood, which feeds the alien, animates the meters and
 * fitness changes, and then either offers a new pair or, once Core reports overeating, runs
 * Co_Overeaten and returns to the map. Co_StartMission transitions the pages out and ends the
 * stage. Button listeners are added and removed at several points, so which clicks respond depends
 * on which coroutine last ran.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class EatFoodStage : Stage
{
    public AudioClip EatingFoodAudio;
    public AudioClip NutrientsChangingAudio;
    public AudioClip FitnessLevelUpAudio;
    public AudioClip FitnessLevelDownAudio;
    public Dialogue OvereatDialogue;

    /// <summary>
    /// The pair currently on offer, filled by NewFoodPair; the clicked button passes its own Food
    /// to Co_EatFood rather than reading these.
    /// </summary>
    Food m_FoodLeft;
    Food m_FoodRight;
    /// <summary>
    /// Set by Co_TrackEatGesture for the single frame in which a mouth gesture completes.
    /// </summary>
    bool m_EatGesture;

    public float MinHeadAngle = 5f;
    public int MinMouthOpen = 25;

    private void Awake()
    {
    }

    public override void StartStage()
    {
        // Clears food, sets the menu and snaps every meter to its current value with duration 0.
        // The start button stays hidden until Co_EatFood shows it.
        base.StartStage();

        /// Initialize the level
        Core.Instance.ResetFood();

        Core.Instance.FoodData.SetActiveMenu(Core.Instance.CurrentMission.MenuName);
        Core.Instance.GameCamera.transform.rotation = Quaternion.identity;

        var alien = Core.Instance.Alien;
        alien.gameObject.SetActive(true);

        alien.SetIdle(Core.Instance.FitnessLevel);
        Core.Instance.ResetShields();

        Core.Instance.FitnessMeter.UpdateValue(0);
        Core.Instance.CarbsMeter.SetValue(Core.Instance.Carbs, 0);
        Core.Instance.VitaminsMeter.SetValue(Core.Instance.Vitamins, 0);
        Core.Instance.ProteinMeter.SetValue(Core.Instance.Protein, 0);
        Core.Instance.FiberMeter.SetValue(Core.Instance.Fiber, 0);
        Core.Instance.FatMeter.SetValue(Core.Instance.Fat, 0);

        Core.Instance.FoodInfoLeft.SetFood(null);
        Core.Instance.FoodButtonLeft.SetFood(null);
        Core.Instance.NutrientsLeft.SetFood(null);
        Core.Instance.FoodInfoRight.SetFood(null);
        Core.Instance.FoodButtonRight.SetFood(null);
        Core.Instance.NutrientsRight.SetFood(null);

        Core.Instance.PageSet.GetPage<HudPage>().StartMissionButton.gameObject.SetActive(false);
        // Balanced by RemoveListener in EndStage. The food buttons get their listeners only at the
        // end of Co_PlayIntro.
        Core.Instance.PageSet.GetPage<HudPage>().StartMissionButton.onClick.AddListener(StartMission_Click);

        StartCoroutine("Co_PlayIntro");
    }

    public override void EndStage()
    {
        // StopCoroutine by name only stops coroutines started by name, which is how every
        // coroutine here is started.
        StopCoroutine("Co_PlayIntro");
        StopCoroutine("Co_EatFood");
        Core.Instance.Alien.gameObject.SetActive(false);

        // Unity's RemoveListener does nothing for a listener that is absent, so this is fine even
        // after Co_StartMission or Co_Overeaten has removed the food listeners.
        Core.Instance.PageSet.GetPage<HudPage>().StartMissionButton.onClick.RemoveListener(StartMission_Click);
        Core.Instance.FoodButtonLeft.Button.onClick.RemoveListener(FoodButtonLeft_Click);
        Core.Instance.FoodButtonRight.Button.onClick.RemoveListener(FoodButtonRight_Click);

        var pageSet = Core.Instance.PageSet;
        // Pops overlay pages until the top page is none of these, such as the HUD, so a dialogue
        // or warning shown over the stage does not outlive it.
        while (
            pageSet.CurrentPage == pageSet.GetPage("HeadTurnPage")
            || pageSet.CurrentPage == pageSet.GetPage("MouthOpenPage")
            || pageSet.CurrentPage == pageSet.GetPage("FaceRecognitionPage")
            || pageSet.CurrentPage == pageSet.GetPage<DialoguePage>()
            || pageSet.CurrentPage == pageSet.GetPage<FaceWarningPage>()
            || pageSet.CurrentPage == pageSet.GetPage<NutrientsPage>()
            )
        {
            pageSet.Pop();
        }

        base.EndStage();
    }

    /// <summary>
    /// A snapshot of the smoothed mouth-open value, tagged with whether it fell in the closed or
    /// open band and when it was taken.
    /// </summary>
    class MouthState
    {
        public float Time;
        public bool MouthOpen;
        public float MouthOpenValue;
        public MouthState(float time, bool mouthOpen, float mouthOpenValue)
        {
            Time = time;
            MouthOpen = mouthOpen;
            MouthOpenValue = mouthOpenValue;
        }
    }

    IEnumerator Co_TrackEatGesture()
    {
        // Samples older than stateLifetime are dropped, so a gesture must finish within about one
        // second of its first entry.
        float stateLifetime = 1.0f;
        float rollingAvg = 0f;
        int numSamples = 3;

        int mouthCloseMin = 0;
        int mouthCloseMax = 7;
        int mouthOpenMin = 25;
        int mouthOpenMax = 100;
        List<MouthState> states = new List<MouthState>();
        while (true)
        {
            // Remove old states
            while (states.Count > 0 && Time.time - states[0].Time > stateLifetime)
            {
                states.RemoveAt(0);
            }

            // An exponential moving average with weight 1/3 on the new reading. For example,
            // starting at 0 with readings of 30 it goes 10, then 16.7, then about 21.1. Readings
            // between the two bands (above 7 and below 25) change no state.
            rollingAvg = (Core.Instance.RealSense.MouthOpen / numSamples) + (rollingAvg * (numSamples - 1) / numSamples);
            if (rollingAvg >= mouthCloseMin && rollingAvg <= mouthCloseMax)
            {
                MouthState newState = new MouthState(Time.time, false, rollingAvg);
                MouthState prevState = states.LastOrDefault();
                // Consecutive closed samples replace the last entry instead of appending, so its
                // time keeps moving to the latest closed frame.
                if (prevState == null || prevState.MouthOpen)
                {
                    states.Add(newState);
                }
                else if (prevState != null && !prevState.MouthOpen)
                {
                    states[states.Count - 1] = newState;
                }
            }
            else if (rollingAvg >= mouthOpenMin && rollingAvg <= mouthOpenMax)
            {
                MouthState newState = new MouthState(Time.time, true, rollingAvg);
                MouthState prevState = states.LastOrDefault();
                // The list alternates between closed and open entries; a run of open samples keeps
                // only the widest opening, along with its time.
                if (prevState == null || !prevState.MouthOpen)
                {
                    states.Add(newState);
                }
                else if (prevState != null && prevState.MouthOpen)
                {
                    if (prevState.MouthOpenValue < newState.MouthOpenValue)
                    {
                        states[states.Count - 1] = newState;
                    }
                }
            }

            // Remove extra states
            while (states.Count > 3)
            {
                states.RemoveAt(0);
            }

            // If we have a sequence open-open-close, perform an eat animation
            if (states.Count == 3 && !states.Last().MouthOpen)
            {
                m_EatGesture = true;
                Debug.Log(string.Format("Eat Gesture Found:  {0}s - {1}, {2}, {3}",
                    states[2].Time - states[0].Time, states[0].MouthOpenValue, states[1].MouthOpenValue, states[2].MouthOpenValue));
                states.Clear();
            }
            else
            {
                m_EatGesture = false;
            }
            yield return null;
        }
    }

    IEnumerator Co_LookForFace()
    {
        // lastFrame checks that the face has been missing on consecutive frames. Any frame with a
        // face, or a frame that is paused or has input disabled, breaks the chain, and the
        // countdown restarts from FaceWarningTimeout.
        int lastFrame = -1;
        float timeout = 0;
        while (true)
        {
            if (!Core.Instance.Paused && Core.Instance.InputEnabled && !Core.Instance.RealSense.FaceDetected)
            {
                if (lastFrame != Time.frameCount - 1)
                {
                    timeout = Core.Instance.FaceWarningTimeout;
                    lastFrame = Time.frameCount;
                }
                else
                {
                    // For example, with a 3-second timeout at 60 fps, about 180 consecutive
                    // faceless frames push the warning.
                    timeout -= Time.deltaTime;
                    lastFrame = Time.frameCount;
                    if (timeout <= 0)
                    {
                        // Resetting lastFrame makes the next faceless frame start a fresh full
                        // countdown instead of pushing again at once.
                        lastFrame = -1;
                        timeout = 0;
                        Core.Instance.PageSet.GetPage<FaceWarningPage>().Push();
                    }
                }
            }
            yield return null;
        }
    }

    void NewFoodPair()
    {
        /// Select a food and get it's nutritional values
        Core.Instance.FoodData.GetFoodPair(out m_FoodLeft, out m_FoodRight);

        Core.Instance.FoodInfoLeft.SetFood(m_FoodLeft);
        Core.Instance.FoodButtonLeft.SetFood(m_FoodLeft);
        Core.Instance.NutrientsLeft.SetFood(m_FoodLeft);
        Core.Instance.FoodInfoRight.SetFood(m_FoodRight);
        Core.Instance.FoodButtonRight.SetFood(m_FoodRight);
        Core.Instance.NutrientsRight.SetFood(m_FoodRight);
    }

    protected override void Update()
    {
        base.Update();

        // Checked before the pause test, so Escape pushes the pause dialog even while already
        // paused.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Core.Instance.PageSet.GetPage<PausePage>().PushDialog();
        }

        if (Core.Instance.Paused)
            return;

        if (Core.Instance.EnableCheats)
        {
            // Make completing a set for an exercise a bit easier
            if (Input.GetKeyDown(KeyCode.F))
            {
                // Cheat: sets all five nutrients to 1 and snaps the meters to match without
                // animation.
                Core.Instance.Carbs = 1f;
                Core.Instance.Vitamins = 1f;
                Core.Instance.Protein = 1f;
                Core.Instance.Fiber = 1f;
                Core.Instance.Fat = 1f;
                Core.Instance.CarbsMeter.SetValue(Core.Instance.Carbs, 0);
                Core.Instance.VitaminsMeter.SetValue(Core.Instance.Vitamins, 0);
                Core.Instance.ProteinMeter.SetValue(Core.Instance.Protein, 0);
                Core.Instance.FiberMeter.SetValue(Core.Instance.Fiber, 0);
                Core.Instance.FatMeter.SetValue(Core.Instance.Fat, 0);
            }
        }

        if (!Core.Instance.InputEnabled)
        {
            // Clears the UI selection every frame while input is disabled, so no button stays
            // selected.
            EventSystem.current.SetSelectedGameObject(null);
        }

    }

    public void StartMission_Click()
    {
        StartCoroutine("Co_StartMission");
    }

    void FoodButtonLeft_Click()
    {
        // Stopping first means a second click restarts eating with the newly clicked button
        // instead of running two at once.
        StopCoroutine("Co_EatFood");
        StartCoroutine("Co_EatFood", Core.Instance.FoodButtonLeft);
    }

    void FoodButtonRight_Click()
    {
        StopCoroutine("Co_EatFood");
        StartCoroutine("Co_EatFood", Core.Instance.FoodButtonRight);
    }


    IEnumerator Co_PlayIntro()
    {
        // Every button stays disabled until the intro, including any dialogue, has finished.
        Core.Instance.FoodButtonLeft.Button.interactable = false;
        Core.Instance.FoodButtonRight.Button.interactable = false;
        Core.Instance.PageSet.GetPage<HudPage>().StartMissionButton.interactable = false;

        var hudPage = Core.Instance.PageSet.GetPage<HudPage>();
        var nutrientsPage = Core.Instance.PageSet.GetPage<NutrientsPage>();

        // Watch for transitions to complete
        int transitionCount = 0;
        // Both pages share one counter, so the wait ends after two TransitionInEnd events in
        // total.
        PageEventHandler transitionHandler = page => { ++transitionCount; };
        hudPage.TransitionInEnd += transitionHandler;
        nutrientsPage.TransitionInEnd += transitionHandler;

        // Intro transition animations
        hudPage.SetupEatFoodTransition();
        hudPage.TransitionIn();
        nutrientsPage.Push();

        // Wait for transitions to complete
        while (transitionCount < 2)
        {
            yield return null;
        }

        // Remove transition handler
        hudPage.TransitionInEnd -= transitionHandler;
        nutrientsPage.TransitionInEnd -= transitionHandler;

        // Skipped in quick play or when the dialogue has no lines. A ShowOnce dialogue plays only
        // until WasShown is set after it closes.
        if (!Core.Instance.EnableQuickPlay && Core.Instance.CurrentMission.EatFoodDialogue.Lines.Length > 0)
        {
            if (!Core.Instance.CurrentMission.EatFoodDialogue.ShowOnce || !Core.Instance.CurrentMission.EatFoodDialogue.WasShown)
            {
                DialoguePage dialoguePage = Core.Instance.PageSet.GetPage<DialoguePage>();
                dialoguePage.Dialogue = Core.Instance.CurrentMission.EatFoodDialogue;
                yield return StartCoroutine(dialoguePage.ShowPageEnumerator());
                Core.Instance.CurrentMission.EatFoodDialogue.WasShown = true;
            }
        }

        // Food listeners are attached only here, so clicks during the intro have no effect.
        Core.Instance.FoodButtonLeft.Button.onClick.AddListener(FoodButtonLeft_Click);
        Core.Instance.FoodButtonRight.Button.onClick.AddListener(FoodButtonRight_Click);

        // Select a food to eat
        NewFoodPair();

        Core.Instance.FoodButtonLeft.Button.interactable = true;
        Core.Instance.FoodButtonRight.Button.interactable = true;
        Core.Instance.PageSet.GetPage<HudPage>().StartMissionButton.interactable = true;
    }

    /// <summary>
    /// Transitions out the HUD and nutrients pages, then ends the stage.
    /// </summary>
    IEnumerator Co_StartMission()
    {
        // Input is turned off for the out-transition and restored just before EndStage.
        Core.Instance.FoodButtonLeft.Button.onClick.RemoveListener(FoodButtonLeft_Click);
        Core.Instance.FoodButtonRight.Button.onClick.RemoveListener(FoodButtonRight_Click);
        Core.Instance.InputEnabled = false;

        var hudPage = Core.Instance.PageSet.GetPage<HudPage>();
        var nutrientsPage = Core.Instance.PageSet.GetPage<NutrientsPage>();

        // Watch for transitions to complete
        int transitionCount = 0;
        PageEventHandler transitionHandler = page => { ++transitionCount; };
        hudPage.TransitionOutEnd += transitionHandler;
        nutrientsPage.TransitionOutEnd += transitionHandler;

        // Transition off the default pages
        hudPage.TransitionOut();
        nutrientsPage.TransitionOut();

        // Wait for transitions to complete
        while (transitionCount < 2)
        {
            yield return null;
        }

        // Remove transition handler
        hudPage.TransitionOutEnd -= transitionHandler;
        nutrientsPage.TransitionOutEnd -= transitionHandler;

        // Pop the nutrients page
        Core.Instance.PageSet.GetPage<NutrientsPage>().Pop();

        Core.Instance.InputEnabled = true;

        EndStage();
    }

    /// <summary>
    /// Clears the offer, disables and unhooks the food buttons, shows OvereatDialogue if it has
    /// lines, then transitions the pages out and loads MapLevel instead of calling EndStage.
    /// </summary>
    IEnumerator Co_Overeaten()
    {
        Core.Instance.FoodInfoLeft.SetFood(null);
        Core.Instance.FoodButtonLeft.SetFood(null);
        Core.Instance.NutrientsLeft.SetFood(null);
        Core.Instance.FoodInfoRight.SetFood(null);
        Core.Instance.FoodButtonRight.SetFood(null);
        Core.Instance.NutrientsRight.SetFood(null);
        Core.Instance.PageSet.GetPage<HudPage>().StartMissionButton.gameObject.SetActive(false);

        Core.Instance.FoodButtonLeft.Button.interactable = false;
        Core.Instance.FoodButtonRight.Button.interactable = false;
        Core.Instance.FoodButtonLeft.Button.onClick.RemoveListener(FoodButtonLeft_Click);
        Core.Instance.FoodButtonRight.Button.onClick.RemoveListener(FoodButtonRight_Click);

        yield return new WaitForSeconds(0.5f); // Short delay for others to play

        // An empty dialogue skips straight to the transition.
        if (OvereatDialogue.Lines.Length > 0)
        {
            DialoguePage dialoguePage = Core.Instance.PageSet.GetPage<DialoguePage>();
            dialoguePage.Dialogue = OvereatDialogue;
            yield return StartCoroutine(dialoguePage.ShowPageEnumerator());
        }


        Core.Instance.InputEnabled = false;

        var hudPage = Core.Instance.PageSet.GetPage<HudPage>();
        var nutrientsPage = Core.Instance.PageSet.GetPage<NutrientsPage>();

        // Watch for transitions to complete
        int transitionCount = 0;
        PageEventHandler transitionHandler = page => { ++transitionCount; };
        hudPage.TransitionOutEnd += transitionHandler;
        nutrientsPage.TransitionOutEnd += transitionHandler;

        // Transition off the default pages
        hudPage.TransitionOut();
        nutrientsPage.TransitionOut();

        // Wait for transitions to complete
        while (transitionCount < 2)
        {
            yield return null;
        }

        // Remove transition handler
        hudPage.TransitionOutEnd -= transitionHandler;
        nutrientsPage.TransitionOutEnd -= transitionHandler;

        // Pop the nutrients page
        Core.Instance.PageSet.GetPage<NutrientsPage>().Pop();

        Core.Instance.InputEnabled = true;
        Core.Instance.LoadLevel<MapLevel>();
    }

    IEnumerator Co_EatFood(FoodButton foodButton)
    {
        Core.Instance.FoodButtonLeft.Button.interactable = false;
        Core.Instance.FoodButtonRight.Button.interactable = false;
        Core.Instance.PageSet.GetPage<HudPage>().StartMissionButton.interactable = false;

        // Saved so the level after eating can be compared with it; it decides which reaction and
        // sound play.
        int prevFitnessLevel = Core.Instance.FitnessLevel;

        // Only the chosen button keeps its food; the other side is emptied.
        if (foodButton == Core.Instance.FoodButtonLeft)
        {
            Core.Instance.FoodButtonRight.SetFood(null);
        }
        else
        {
            Core.Instance.FoodButtonLeft.SetFood(null);
        }

        foodButton.MoveFoodTo(Core.Instance.EatFoodAttach, 0.3f);
        // Core updates the nutrient values here, and the meters read them after the alien's eating
        // animation.
        Core.Instance.AddFood(foodButton.Food);

        AudioManager.Instance.UI.Play(EatingFoodAudio);

        yield return StartCoroutine(Core.Instance.Alien.Co_Eat());

        AudioManager.Instance.UI.Play(NutrientsChangingAudio);
        const float animDuration = 0.8f;
        Core.Instance.CarbsMeter.SetValue(Core.Instance.Carbs, animDuration);
        Core.Instance.VitaminsMeter.SetValue(Core.Instance.Vitamins, animDuration);
        Core.Instance.ProteinMeter.SetValue(Core.Instance.Protein, animDuration);
        Core.Instance.FiberMeter.SetValue(Core.Instance.Fiber, animDuration);
        Core.Instance.FatMeter.SetValue(Core.Instance.Fat, animDuration);

        if (Core.Instance.FitnessLevel < prevFitnessLevel)
        {
            Core.Instance.FitnessMeter.UpdateValue(animDuration);
            // Passes the gap between twice the new fitness level and the current shields. For
            // example, level 2 with 6 shields passes -2 and level 3 with 4 shields passes +2.
            Core.Instance.ModifyShields(Core.Instance.FitnessLevel * 2 - Core.Instance.Shields);

            AudioManager.Instance.UI.Play(FitnessLevelDownAudio);
            yield return StartCoroutine(Core.Instance.Alien.Co_React(new object[] { prevFitnessLevel, Core.Instance.FitnessLevel }));
        }
        else if (Core.Instance.FitnessLevel > prevFitnessLevel)
        {
            Core.Instance.FitnessMeter.UpdateValue(animDuration);
            Core.Instance.ModifyShields(Core.Instance.FitnessLevel * 2 - Core.Instance.Shields);

            AudioManager.Instance.UI.Play(FitnessLevelUpAudio);
            yield return StartCoroutine(Core.Instance.Alien.Co_React(new object[] { prevFitnessLevel, Core.Instance.FitnessLevel }));
        }

        // Wait a bit before moving onto the next thing we're doing:  encouraging the player to eat again,
        // or loading up the exercise screen.
        yield return new WaitForSeconds(animDuration + 0.5f);

        // Starting the mission requires a fitness level of at least 1.
        if (Core.Instance.FitnessLevel >= 1)
        {
            Core.Instance.PageSet.GetPage<HudPage>().StartMissionButton.gameObject.SetActive(true);
        }

        Core.Instance.FoodButtonLeft.Button.interactable = true;
        Core.Instance.FoodButtonRight.Button.interactable = true;
        Core.Instance.PageSet.GetPage<HudPage>().StartMissionButton.interactable = true;

        // Overeaten is read after the buttons are re-enabled; Co_Overeaten then disables them
        // again and clears the offer.
        if (Core.Instance.Overeaten)
        {
            StartCoroutine("Co_Overeaten");
        } else {
            NewFoodPair();
        }
    }
}
