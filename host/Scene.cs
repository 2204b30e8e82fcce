/*
 * Builds the whole game hierarchy in code under one root, "Core", which stays inactive until every
 * component and public field has been set, and then activates it. BuildAll creates the shared
 * components first and then the pages (BuildPages and BuildHud). After that it creates missions
 * and stars, which look up pages that must already exist, and then the levels and stages. Prefab
 * templates live under an inactive "Prefabs" object. Stack mirrors the page stack through each
 * page's Shown and Hidden events. Click and Type search that stack from the top down to serve the
 * host's commands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code in its plainest working form, as the engine's player would load
/// it: everything under an inactive root "Core" that is then activated, with every public field the
/// game's classes read filled as the scene's inspector would. Art is blank placeholders.
/// </summary>
public class Scene
{
    /// <summary>
    /// Filled from the command-line flags. HandTracking turns off head tracking in the runner
    /// stage, and the other three are copied onto Core.
    /// </summary>
    public class Options
    {
        public bool HandTracking;
        public bool Cheats;
        public bool Debug;
        public bool QuickPlay;
    }

    /// <summary>
    /// The page stack, bottom to top, followed through the pages' Shown and Hidden events.
    /// </summary>
    public List<Page> Stack = new List<Page>();

    /// <summary>
    /// The root of everything built here. It is kept inactive until the last step of BuildAll.
    /// </summary>
    GameObject m_Root;
    /// <summary>
    /// Holds the prefab templates. Because it is inactive, the templates and their components stay
    /// inactive in the hierarchy.
    /// </summary>
    GameObject m_Prefabs;

    public static Scene Build(Options options)
    {
        var scene = new Scene();
        scene.BuildAll(options);
        return scene;
    }

    void BuildAll(Options options)
    {
        // The root starts inactive, so the components added below are configured before anything
        // under it becomes active.
        m_Root = new GameObject("Core");
        m_Root.SetActive(false);
        m_Prefabs = Make("Prefabs", m_Root.transform);
        m_Prefabs.SetActive(false);

        CylavelRealSense realSense = m_Root.AddComponent<CylavelRealSense>();
        Core core = m_Root.AddComponent<Core>();
        FoodData foodData = m_Root.AddComponent<FoodData>();
        // The food data file is looked up next to the running executable, not in the working
        // directory.
        foodData.FoodDataFileName = Path.Combine(AppContext.BaseDirectory, "FoodData.xml");
        AudioManager audio = m_Root.AddComponent<AudioManager>();
        // Each audio channel sits on its own child of the root.
        audio.UI = Make("UI", m_Root.transform).AddComponent<AudioChannel>();
        audio.Music = Make("Music", m_Root.transform).AddComponent<AudioChannel>();
        audio.FX = Make("FX", m_Root.transform).AddComponent<AudioChannel>();
        m_Root.AddComponent<EventSystem>();

        core.RealSense = realSense;
        core.FoodData = foodData;
        core.EnableCheats = options.Cheats;
        core.EnableDebugging = options.Debug;
        core.EnableQuickPlay = options.QuickPlay;

        GameObject camera = Make("Main Camera", m_Root.transform);
        // The tag is the one the engine uses to find Camera.main.
        camera.tag = "MainCamera";
        core.GameCamera = camera.AddComponent<Camera>();
        camera.AddComponent<LetterBox>();

        // "Set/Asteroid Set" is the shared parent of the ship, the camera marker and every
        // mission's set.
        GameObject asteroidSet = Make("Asteroid Set", Make("Set", m_Root.transform).transform);
        Ship ship = Make("Ship", asteroidSet.transform).AddComponent<Ship>();
        // A straight 0-to-1 curve, so a lane change moves at an even rate.
        ship.LaneChange = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        Collider shipCollider = ship.gameObject.AddComponent<Collider>();
        // The ship's collider is a trigger and starts disabled.
        shipCollider.isTrigger = true;
        shipCollider.enabled = false;
        // The marker sits 3 units above and 8 behind the set's origin.
        Make("CameraMarker", asteroidSet.transform).transform.localPosition = new Vector3(0f, 3f, -8f);

        core.GalaxyFX = Make("GalaxyFX", m_Root.transform);

        GameObject alien = Make("Alien", m_Root.transform);
        core.Alien = alien.AddComponent<Alien>();
        alien.AddComponent<Animator>();
        // The offscreen mark is 10 units below and 5 ahead of the root, and the eat-food mark is 5
        // ahead at the same height.
        core.Alien.OffscreenMark = Make("OffscreenMark", m_Root.transform).transform;
        core.Alien.OffscreenMark.localPosition = new Vector3(0f, -10f, 5f);
        core.Alien.EatFoodMark = Make("EatFoodMark", m_Root.transform).transform;
        core.Alien.EatFoodMark.localPosition = new Vector3(0f, 0f, 5f);
        // The alien starts inactive.
        alien.SetActive(false);
        core.EatFoodAttach = Make("EatFoodAttach", m_Root.transform).transform;

        // The pages must exist before MakeStar runs, because it finds MapPage and Map3dPage
        // through core.PageSet.
        core.PageSet = BuildPages(core);

        // Both missions share the one asteroid set. MakeStar later reparents the Mission objects
        // themselves under a star's planetary system.
        Mission[] missions =
        {
            MakeMission("First Flight", "FirstFlight", "Fly through the belt and gather seeds.", asteroidSet.transform),
            MakeMission("Asteroid Alley", "AsteroidAlley", "A denser belt, with more rocks.", asteroidSet.transform),
        };
        // Andromeda is unlocked and owns both missions. Orion is locked and has none.
        core.Stars.Add(MakeStar(core, "Andromeda", new Vector3(500f, 750f, 0f), false, missions));
        core.Stars.Add(MakeStar(core, "Orion", new Vector3(1400f, 300f, 0f), true, new Mission[0]));

        var mapLevel = Make("MapLevel", m_Root.transform).AddComponent<MapLevel>();
        mapLevel.PreLoginDialogue = Talk("Doc Bohdie here. Our alien friend has crash-landed!", "Let's get you signed in, pilot.");
        mapLevel.PostLoginDialogue = Talk("Welcome aboard.", "Pick a star on the map.");
        // The map's quick mission is the first one, "First Flight".
        mapLevel.QuickMission = missions[0];

        var runnerLevel = Make("SeedRunnerLevel", m_Root.transform).AddComponent<SeedRunnerLevel>();
        // Each level that feeds the alien gets its own EatFoodStage child.
        runnerLevel.EatFoodStage = MakeEatFoodStage(runnerLevel.transform);
        runnerLevel.SeedRunnerStage = Make("SeedRunnerStage", runnerLevel.transform).AddComponent<SeedRunnerStage>();
        SeedRunnerStage runner = runnerLevel.SeedRunnerStage;
        runner.AsteroidSet = asteroidSet;
        // Head tracking is on unless --hand-tracking was given.
        runner.UseHeadTracking = !options.HandTracking;
        runner.BackgroundMusic = Clip("Runner Music", 30f);
        runner.LaserSound = Clip("Laser", 0.3f);
        runner.MoveSound = Clip("Move", 0.2f);
        runner.EnterScreenSound = Clip("Enter Screen", 0.5f);
        runner.MessageSound = Clip("Message", 0.5f);
        runner.CoinPickupFxPrefab = MakeParticlesPrefab("CoinPickupFx");
        runner.SeedPickupFxPrefab = MakeParticlesPrefab("SeedPickupFx");
        runner.ExplosionFxPrefab = MakeExplosionPrefab();

        var forcedLevel = Make("ForcedChoiceLevel", m_Root.transform).AddComponent<ForcedChoiceLevel>();
        forcedLevel.EatFoodStage = MakeEatFoodStage(forcedLevel.transform);

        // The levels are added to core.Levels in the order map, runner, forced-choice, and each
        // one is deactivated after it is added.
        foreach (Level level in new Level[] { mapLevel, runnerLevel, forcedLevel })
        {
            core.Levels.Add(level);
            level.gameObject.SetActive(false);
        }

        var intro = Make("IntroStage", m_Root.transform).AddComponent<IntroStage>();
        intro.Message = "A long way from home...\\nThe alien needs your help.";
        intro.MessageSound = Clip("Intro Message", 0.5f);
        // Both story stages start inactive.
        intro.gameObject.SetActive(false);
        var outro = Make("OutroStage", m_Root.transform).AddComponent<OutroStage>();
        outro.Message = "The alien is healthy again.\\nThank you, pilot!";
        outro.MessageSound = Clip("Outro Message", 0.5f);
        outro.gameObject.SetActive(false);

        // includeInactive is true, so every page is subscribed. This runs before the root is
        // activated, so a page shown as the scene turns on is already recorded.
        foreach (Page page in core.PageSet.GetComponentsInChildren<Page>(true))
        {
            page.Shown += p => Stack.Add(p);
            // List.Remove drops only the first matching entry.
            page.Hidden += p => Stack.Remove(p);
        }

        // The final step: every component under the root becomes active at once, with all its
        // fields already filled.
        m_Root.SetActive(true);
    }

    // Pages

    PageSet BuildPages(Core core)
    {
        // Pages become children of the PageSet object in the order they are made here, with the
        // HUD inserted after the FOV warning.
        GameObject set = Ui("PageSet", m_Root.transform);
        PageSet pageSet = set.AddComponent<PageSet>();

        TitlePage title = MakePage<TitlePage>(set, "TitlePage");
        title.Play = MakeButton("Play", title.transform, "Play");
        title.Privacy = MakeButton("Privacy", title.transform, "Privacy");

        PrivacyPage privacy = MakePage<PrivacyPage>(set, "PrivacyPage");
        Label("Text", privacy.transform, "The camera's images stay on this computer.");
        privacy.Back = MakeButton("Back", privacy.transform, "Back");

        RealsenseMissingPage missing = MakePage<RealsenseMissingPage>(set, "RealsenseMissingPage");
        Label("Text", missing.transform, "No RealSense camera was found. Plug one in and start again.");
        missing.Exit = MakeButton("Exit", missing.transform, "Exit");

        FovWarningPage fov = MakePage<FovWarningPage>(set, "FovWarningPage");
        // The field-of-view warning keeps a 320x240 background with a 40x40 user marker inside it.
        // The three status sprites are 64x64 blanks.
        fov.StayActiveInStack = true;
        fov.ShowDebug = true;
        fov.Background = Ui("Background", fov.transform).AddComponent<Image>();
        fov.Background.rectTransform.sizeDelta = new Vector2(320f, 240f);
        fov.User = Ui("User", fov.Background.transform).AddComponent<Image>();
        fov.User.rectTransform.sizeDelta = new Vector2(40f, 40f);
        fov.Text = Label("Text", fov.Background.transform, "");
        fov.Details = Label("Details", fov.Background.transform, "");
        fov.Debug = Label("Debug", fov.Background.transform, "");
        fov.WarningHighlight = Ui("WarningHighlight", fov.Background.transform).AddComponent<Image>();
        fov.UserFovOk = Blank();
        fov.UserFovWarning = Blank();
        fov.UserFovError = Blank();
        // Six direction hints and a "Missing" hint are bare RectTransforms under the background.
        fov.Missing = Ui("Missing", fov.Background.transform).transform;
        fov.MoveForward = Ui("MoveForward", fov.Background.transform).transform;
        fov.MoveBack = Ui("MoveBack", fov.Background.transform).transform;
        fov.MoveLeft = Ui("MoveLeft", fov.Background.transform).transform;
        fov.MoveRight = Ui("MoveRight", fov.Background.transform).transform;
        fov.MoveUp = Ui("MoveUp", fov.Background.transform).transform;
        fov.MoveDown = Ui("MoveDown", fov.Background.transform).transform;

        // Building the HUD here places HudPage between FovWarningPage and NutrientsPage among the
        // PageSet's children.
        BuildHud(core, set);

        NutrientsPage nutrients = MakePage<NutrientsPage>(set, "NutrientsPage");
        nutrients.StayActiveInStack = true;
        core.NutrientsLeft = MakeNutrients("Nutrients Left", nutrients.transform);
        core.NutrientsRight = MakeNutrients("Nutrients Right", nutrients.transform);

        CutscenePage cutscene = MakePage<CutscenePage>(set, "CutscenePage");
        // The cutscene is a 3-second movie with a 3-second soundtrack. The RawImage that shows it
        // is created but not assigned to any field.
        cutscene.Cutscene = new MovieTexture(3f, Clip("Cutscene Soundtrack", 3f)) { name = "Cutscene" };
        Ui("MovieImage", cutscene.transform).AddComponent<RawImage>();

        DialoguePage dialogue = MakePage<DialoguePage>(set, "DialoguePage");
        // Part adds a CanvasGroup to each panel, so the animator states below can show and hide
        // it.
        dialogue.LeftPanel = Part(MakePanel("LeftPanel", dialogue.transform));
        dialogue.RightPanel = Part(MakePanel("RightPanel", dialogue.transform));
        dialogue.DocBohdieImage = Blank();
        dialogue.DirectorScarlettImage = Blank();
        // ShowParts gets the full list of part names first and then the names of the parts a state
        // shows. With only the list, a state shows none of them.
        string[] panels = { "LeftPanel", "RightPanel" };
        var dialogueStates = new AnimatorController();
        // Idle shows neither panel and carries the DialoguePage_Idle behaviour.
        dialogueStates.AddState("Idle", 0f, new ShowParts(panels), new DialoguePage_Idle());
        foreach (string side in new[] { "Left", "Right" })
        {
            // For each side, the trigger OpenLeftPanel or OpenRightPanel moves from Idle to a
            // state showing only that panel. The matching Close trigger leads to a close state
            // that hides both panels. That state is given 0.25 rather than 0 and returns to Idle
            // by a transition with no trigger.
            dialogueStates.AddState(side + "PanelOpen", 0f, new ShowParts(panels, side + "Panel"));
            dialogueStates.AddState(side + "PanelClose", 0.25f, new ShowParts(panels));
            dialogueStates.AddTransition("Idle", side + "PanelOpen", "Open" + side + "Panel");
            dialogueStates.AddTransition(side + "PanelOpen", side + "PanelClose", "Close" + side + "Panel");
            dialogueStates.AddTransition(side + "PanelClose", "Idle");
        }
        dialogue.gameObject.AddComponent<Animator>().runtimeAnimatorController = dialogueStates;

        LoginPage login = MakePage<LoginPage>(set, "LoginPage");
        Label("Text", login.transform, "Look at the camera to sign in.");
        // The field is named "Name", so the host's "type Name ..." command reaches it while
        // LoginPage is on the stack.
        login.UserNameRegistration = Part(Ui("Name", login.transform).AddComponent<InputField>());
        login.SubmitRegistration = Part(MakeButton("Submit", login.transform, "Submit"));
        login.UserNameConfirmation = Part(Label("Welcome", login.transform, ""));
        string[] loginParts = { "Name", "Submit", "Welcome" };
        var loginStates = new AnimatorController();
        // Login starts in WaitForFace, which shows no parts. It needs FaceFound together with
        // NewUser to go to Registration, or with ExistingUser to go to Confirmation.
        loginStates.AddState("WaitForFace", 0f, new ShowParts(loginParts), new LoginPage_WaitForFace());
        loginStates.AddState("Registration", 0f, new ShowParts(loginParts, "Name", "Submit"), new LoginPage_WaitForRegistration());
        // Confirmation shows only the welcome label, is given 2, and continues to Done by a
        // transition with no trigger. Done hides everything.
        loginStates.AddState("Confirmation", 2f, new ShowParts(loginParts, "Welcome"), new LoginPage_WaitForConfirmation());
        loginStates.AddState("Done", 0f, new ShowParts(loginParts));
        loginStates.AddTransition("WaitForFace", "Registration", "NewUser", "FaceFound");
        loginStates.AddTransition("WaitForFace", "Confirmation", "ExistingUser", "FaceFound");
        loginStates.AddTransition("Registration", "Confirmation", "RegistrationComplete");
        loginStates.AddTransition("Confirmation", "Done");
        login.gameObject.AddComponent<Animator>().runtimeAnimatorController = loginStates;

        MapPage map = MakePage<MapPage>(set, "MapPage");
        map.StayActiveInStack = true;
        map.gameObject.AddComponent<Animator>();
        map.Instructions = Label("Instructions", map.transform, "Choose a star, then a mission.");
        map.BackButton = MakeButton("Back", map.transform, "Back");
        // MakeStar finds "Stars" by name as a direct child of the map page, so renaming it breaks
        // star creation.
        Ui("Stars", map.transform);
        Ui("Missions", map.transform);
        // There is one star prefab and one mission prefab for each corner: top-left, top-right,
        // bottom-right and bottom-left.
        map.StarButtonTlPrefab = MakeStarButtonPrefab("StarButtonTl");
        map.StarButtonTrPrefab = MakeStarButtonPrefab("StarButtonTr");
        map.StarButtonBrPrefab = MakeStarButtonPrefab("StarButtonBr");
        map.StarButtonBlPrefab = MakeStarButtonPrefab("StarButtonBl");
        map.MissionButtonTlPrefab = MakeMissionButtonPrefab("MissionButtonTl");
        map.MissionButtonTrPrefab = MakeMissionButtonPrefab("MissionButtonTr");
        map.MissionButtonBrPrefab = MakeMissionButtonPrefab("MissionButtonBr");
        map.MissionButtonBlPrefab = MakeMissionButtonPrefab("MissionButtonBl");

        Map3dPage map3d = MakePage<Map3dPage>(set, "Map3dPage");
        map3d.gameObject.AddComponent<Animator>();
        // The 3D map's "Galaxy" child is likewise found by name and receives each star's planetary
        // system.
        Make("Galaxy", map3d.transform);

        PausePage pause = MakePage<PausePage>(set, "PausePage");
        Label("Title", pause.transform, "Paused");
        pause.Resume = MakeButton("Resume", pause.transform, "Resume");
        pause.Help = MakeButton("Help", pause.transform, "Help");
        pause.QuitLevel = MakeButton("QuitLevel", pause.transform, "Quit Level");
        pause.ExitGame = MakeButton("ExitGame", pause.transform, "Exit Game");

        HelpPage help = MakePage<HelpPage>(set, "HelpPage");
        help.OverviewTab = Label("OverviewTab", help.transform, "Feed the alien, then fly to gather seeds.").gameObject;
        help.EatingTab = Label("EatingTab", help.transform, "Pick the healthier food of each pair.").gameObject;
        help.SeedingTab = Label("SeedingTab", help.transform, "Lean left and right to change lanes.").gameObject;
        help.OverviewButton = MakeButton("Overview", help.transform, "Overview");
        help.EatingButton = MakeButton("Eating", help.transform, "Eating");
        help.SeedingButton = MakeButton("Seeding", help.transform, "Seeding");
        help.Back = MakeButton("Back", help.transform, "Back");

        // The four recognition and warning pages have a confirmation image under "gesture image"
        // and a confirmation sound, but no continue button.
        MakeInstructions<FaceWarningPage>(set, "FaceWarningPage", "We lost your face. Look at the camera.", false, true).ConfirmationSound = Clip("Confirmation", 0.5f);
        MakeInstructions<HandWarningPage>(set, "HandWarningPage", "We lost your hand. Raise it.", false, true).ConfirmationSound = Clip("Confirmation", 0.5f);
        MakeInstructions<FaceRecognitionPage>(set, "FaceRecognitionPage", "Look at the camera.", false, true).ConfirmationSound = Clip("Confirmation", 0.5f);
        MakeInstructions<HandRecognitionPage>(set, "HandRecognitionPage", "Raise your hand.", false, true).ConfirmationSound = Clip("Confirmation", 0.5f);
        // The four plain instruction pages have a Continue button under "Btns" and no confirmation
        // image.
        MakeInstructions<InstructionsPage>(set, "HandWavePage", "Steer the ship through the lanes.", true, false);
        MakeInstructions<InstructionsPage>(set, "HandRaisePage", "Raise your hand to start.", true, false);
        MakeInstructions<InstructionsPage>(set, "HeadTurnPage", "Turn your head to choose a food.", true, false);
        MakeInstructions<InstructionsPage>(set, "MouthOpenPage", "Open your mouth to eat.", true, false);

        SeedRunnerSummaryPage summary = MakePage<SeedRunnerSummaryPage>(set, "SeedRunnerSummaryPage");
        Label("Title", summary.transform, "Mission report");
        summary.Seeds = Label("Seeds", summary.transform, "");
        summary.Coins = Label("Coins", summary.transform, "");
        summary.Continue = MakeButton("Continue", summary.transform, "Continue");
        // The totals page has no children of its own.
        MakePage<SeedRunnerTotalsPage>(set, "SeedRunnerTotalsPage");

        foreach (string name in new[] { "IntroPage", "OutroPage" })
        {
            // Intro and outro pages get the same layout: an empty text label inside "Background"
            // and a Continue button that is not assigned to any field.
            Page story = name == "IntroPage" ? (Page)MakePage<IntroPage>(set, name) : MakePage<OutroPage>(set, name);
            Label("Text", Ui("Background", story.transform).transform, "");
            MakeButton("Continue", story.transform, "Continue");
        }

        return pageSet;
    }

    void BuildHud(Core core, GameObject set)
    {
        HudPage hud = MakePage<HudPage>(set, "HudPage");
        hud.StayActiveInStack = true;
        Transform t = hud.transform;
        // The HUD's layout areas are plain RectTransforms that the page keeps as fields.
        hud.TrimTop = Ui("TrimTop", t).GetComponent<RectTransform>();
        hud.Time = Ui("Time", t).GetComponent<RectTransform>();
        hud.PauseButton = MakeButton("PauseButton", t, "Pause");
        hud.InfoBar = Ui("InfoBar", t).GetComponent<RectTransform>();
        // The five nutrient range meters sit under InfoBar and are wired to Core, not to the HUD
        // page.
        core.CarbsMeter = MakeRangeMeter("Carbs", hud.InfoBar);
        core.VitaminsMeter = MakeRangeMeter("Vitamins", hud.InfoBar);
        core.ProteinMeter = MakeRangeMeter("Protein", hud.InfoBar);
        core.FiberMeter = MakeRangeMeter("Fiber", hud.InfoBar);
        core.FatMeter = MakeRangeMeter("Fat", hud.InfoBar);

        hud.Meters = Ui("Meters", t).GetComponent<RectTransform>();
        hud.Seeds = Ui("Seeds", hud.Meters).GetComponent<RectTransform>();
        Label("gathered", hud.Seeds, "");
        hud.Coins = Ui("Coins", hud.Meters).GetComponent<RectTransform>();
        Label("Text", hud.Coins, "");

        // The fitness meter's RectTransform is kept by the HUD page for layout, and its
        // FitnessMeter component is kept by Core.
        GameObject fitness = Ui("FitnessMeter", t);
        fitness.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 200f);
        hud.FitnessMeter = fitness.GetComponent<RectTransform>();
        core.FitnessMeter = fitness.AddComponent<FitnessMeter>();
        core.FitnessMeter.Indicator = Ui("Indicator", fitness.transform).transform;
        core.FitnessMeter.EnabledColor = new Color(1f, 1f, 0f, 1f);
        core.FitnessMeter.DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        // Six labels, Level0 to Level5, show the texts "0" to "5" and are assigned to the meter in
        // index order.
        Text[] levels = Enumerable.Range(0, 6).Select(i => Label("Level" + i, fitness.transform, i.ToString())).ToArray();
        core.FitnessMeter.Level0 = levels[0];
        core.FitnessMeter.Level1 = levels[1];
        core.FitnessMeter.Level2 = levels[2];
        core.FitnessMeter.Level3 = levels[3];
        core.FitnessMeter.Level4 = levels[4];
        core.FitnessMeter.Level5 = levels[5];

        GameObject shields = Ui("ShieldMeter", t);
        hud.ShieldMeter = shields.GetComponent<RectTransform>();
        core.ShieldMeter = shields.AddComponent<ShieldMeter>();
        // The shield meter's only part is its text label.
        core.ShieldMeter.Text = Label("Shields", shields.transform, "");

        hud.ShipTracker = Ui("ShipTracker", t).GetComponent<RectTransform>();
        hud.Ship = Ui("Ship", hud.ShipTracker).GetComponent<RectTransform>();
        hud.StartMissionButton = MakeButton("StartMissionButton", t, "Start Mission");

        // There are two food buttons and two food info panels, one for each side, and all are Core
        // fields.
        core.FoodButtonLeft = MakeFoodButton("FoodButtonLeft", t);
        core.FoodButtonRight = MakeFoodButton("FoodButtonRight", t);
        core.FoodInfoLeft = MakeFoodInfo("FoodInfoLeft", t);
        core.FoodInfoRight = MakeFoodInfo("FoodInfoRight", t);
    }

    RangeMeter MakeRangeMeter(string name, Transform parent)
    {
        GameObject go = Ui(name, parent);
        // Each range meter is 40 wide and 200 tall, with an indicator and a range image as
        // children.
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 200f);
        RangeMeter meter = go.AddComponent<RangeMeter>();
        meter.Indicator = Ui("Indicator", go.transform).transform;
        meter.Range = Ui("Range", go.transform).AddComponent<Image>();
        return meter;
    }

    Nutrients MakeNutrients(string name, Transform parent)
    {
        Nutrients nutrients = Ui(name, parent).AddComponent<Nutrients>();
        // The helper captures the Nutrients object, so every fill meter becomes its child. Each
        // fill image starts at fillAmount 0.
        Func<string, FillMeter> fill = n =>
        {
            FillMeter meter = Ui(n, nutrients.transform).AddComponent<FillMeter>();
            meter.FillImage = Ui("Fill", meter.transform).AddComponent<Image>();
            meter.FillImage.fillAmount = 0f;
            return meter;
        };
        nutrients.EnergyMeter = fill("Energy");
        nutrients.CarbsMeter = fill("Carbs");
        nutrients.VitaminsMeter = fill("Vitamins");
        nutrients.ProteinMeter = fill("Protein");
        nutrients.FiberMeter = fill("Fiber");
        nutrients.FatMeter = fill("Fat");
        return nutrients;
    }

    FoodButton MakeFoodButton(string name, Transform parent)
    {
        GameObject go = Ui(name, parent);
        FoodButton food = go.AddComponent<FoodButton>();
        // The Button sits on the same object as the FoodButton, and the food image hangs under
        // FoodAttach.
        food.Button = go.AddComponent<Button>();
        food.FoodAttach = Ui("FoodAttach", go.transform).transform;
        food.FoodImage = Ui("FoodImage", food.FoodAttach).AddComponent<RawImage>();
        return food;
    }

    FoodInfo MakeFoodInfo(string name, Transform parent)
    {
        FoodInfo info = Ui(name, parent).AddComponent<FoodInfo>();
        info.FoodName = Label("FoodName", info.transform, "");
        info.ServingSize = Label("ServingSize", info.transform, "");
        return info;
    }

    DialoguePanel MakePanel(string name, Transform parent)
    {
        GameObject go = Ui(name, parent);
        DialoguePanel panel = go.AddComponent<DialoguePanel>();
        panel.NameText = Label("Name", go.transform, "");
        panel.DialogueText = Label("Dialogue", go.transform, "");
        panel.DialogueImage = Ui("DialogueImage", go.transform).AddComponent<Image>();
        panel.CharacterImage = Ui("CharacterImage", go.transform).AddComponent<Image>();
        panel.NextButton = MakeButton("Next", go.transform, "Next");
        return panel;
    }

    /// <summary>
    /// continueButton adds a "Btns/Continue" button. confirmation adds a "gesture
    /// image/Confirmation" image.
    /// </summary>
    T MakeInstructions<T>(GameObject set, string name, string text, bool continueButton, bool confirmation) where T : InstructionsPage
    {
        T page = MakePage<T>(set, name);
        Label("Text", page.transform, text);
        if (continueButton)
        {
            MakeButton("Continue", Ui("Btns", page.transform).transform, "Continue");
        }
        if (confirmation)
        {
            Ui("Confirmation", Ui("gesture image", page.transform).transform).AddComponent<Image>();
        }
        return page;
    }

    GameObject MakeStarButtonPrefab(string name)
    {
        // Star button templates are made under the inactive Prefabs object and returned as
        // GameObjects for the map page to copy.
        GameObject go = Ui(name, m_Prefabs.transform);
        go.AddComponent<Button>();
        StarButton star = go.AddComponent<StarButton>();
        star.NameText = Label("Name", go.transform, "");
        star.Lock = Ui("Lock", go.transform).AddComponent<Image>();
        return go;
    }

    GameObject MakeMissionButtonPrefab(string name)
    {
        GameObject go = Ui(name, m_Prefabs.transform);
        go.AddComponent<Button>();
        MissionButton mission = go.AddComponent<MissionButton>();
        mission.NameText = Label("Name", go.transform, "");
        mission.Lock = Ui("Lock", go.transform).AddComponent<Image>();
        // Attention and Callout are plain children. The callout gets a CanvasGroup so its animator
        // states can show or hide it.
        mission.Attention = Ui("Attention", go.transform);
        mission.Callout = Ui("Callout", go.transform);
        mission.Callout.AddComponent<CanvasGroup>();
        string[] callout = { "Callout" };
        // The callout's two states, closed with nothing shown and open with the callout shown,
        // have no transitions between them.
        var calloutStates = new AnimatorController();
        calloutStates.AddState("callout_close", 0f, new ShowParts(callout));
        calloutStates.AddState("callout_open", 0f, new ShowParts(callout, "Callout"));
        mission.Callout.AddComponent<Animator>().runtimeAnimatorController = calloutStates;
        // The flavor text and start button live inside the callout, so they are hidden together
        // with it.
        mission.FlavorText = Label("Flavor", mission.Callout.transform, "");
        mission.StartButton = MakeButton("Start", mission.Callout.transform, "Start");
        return go;
    }

    // Galaxy and missions

    Star MakeStar(Core core, string name, Vector3 position, bool locked, Mission[] missions)
    {
        // FindChild searches only direct children, so "Stars" must stay directly under MapPage.
        Transform stars = core.PageSet.GetPage<MapPage>().transform.FindChild("Stars");
        GameObject go = Ui(name, stars);
        // This sets the world position, not the local one, so Andromeda lands at (500, 750, 0)
        // whatever its parents' offsets are.
        go.transform.position = position;
        Star star = go.AddComponent<Star>();
        star.Locked = locked;
        Transform galaxy = core.PageSet.GetPage<Map3dPage>().transform.FindChild("Galaxy");
        star.PlanetarySystem = Make(name + " System", galaxy).AddComponent<PlanetarySystem>();
        // The planetary system keeps the same array that the Mission objects are taken from.
        star.PlanetarySystem.Missions = missions;
        for (int i = 0; i < missions.Length; i++)
        {
            // Passing false keeps local values, so each mission's position below is relative to
            // the planetary system.
            missions[i].transform.SetParent(star.PlanetarySystem.transform, false);
            // The first mission sits at (-3, 2, 10), and every later one at (3, -2, 10).
            missions[i].transform.localPosition = new Vector3(i == 0 ? -3f : 3f, i == 0 ? 2f : -2f, 10f);
        }
        // Each planetary system starts inactive.
        star.PlanetarySystem.gameObject.SetActive(false);
        return star;
    }

    Mission MakeMission(string name, string menu, string flavor, Transform asteroidSet)
    {
        Mission mission = Make(name, m_Root.transform).AddComponent<Mission>();
        mission.MenuName = menu;
        mission.FlavorText = flavor;
        // Two seeds are required, which matches the two seeds placed in this mission's set.
        mission.RequiredSeeds = 2;
        // The end lies at distance 60, past the last pickup at z 50.
        mission.DistanceToEnd = 60f;
        mission.EatFoodDialogue = Talk("The alien is hungry. Pick the healthier food.");
        mission.SeedRunnerDialogue = Talk("Lean to steer. Gather seeds, dodge rocks.");
        mission.SeedRunnerSuccessDialogue = Talk("Great flying! The seeds are safe.");
        mission.SeedRunnerFailureDialogue = Talk("The ship is wrecked. Try again.");

        // Each mission gets its own set under the shared asteroid set. Its three lanes sit at x
        // -3, 0 and 3, matching the pickups' x values.
        MissionSet set = Make(name + " Set", asteroidSet).AddComponent<MissionSet>();
        set.LeftLane = Lane("LeftLane", set.transform, -3f);
        set.CenterLane = Lane("CenterLane", set.transform, 0f);
        set.RightLane = Lane("RightLane", set.transform, 3f);
        // Seeds left and right, a coin in the middle, and a rock in the middle behind it.
        Pickup<Seed>("Seed", set.transform, -3f, 15f).PickupSound = Clip("Seed Pickup", 0.3f);
        // The coin at z 25 and the asteroid at z 40 share the center lane.
        Pickup<Coin>("Coin", set.transform, 0f, 25f).PickupSound = Clip("Coin Pickup", 0.3f);
        Pickup<Asteroid>("Asteroid", set.transform, 0f, 40f).ExplosionSound = Clip("Explosion", 0.5f);
        Pickup<Seed>("Seed", set.transform, 3f, 50f).PickupSound = Clip("Seed Pickup", 0.3f);
        // Mission sets start inactive.
        set.gameObject.SetActive(false);
        mission.MissionSet = set;
        return mission;
    }

    static Transform Lane(string name, Transform parent, float x)
    {
        Transform lane = Make(name, parent).transform;
        // A lane is only a positioned Transform, with its x offset from the set.
        lane.localPosition = new Vector3(x, 0f, 0f);
        return lane;
    }

    /// <summary>
    /// Places a named object at (x, 0, z) relative to the parent, adds a Collider, and returns the
    /// component of type T.
    /// </summary>
    static T Pickup<T>(string name, Transform parent, float x, float z) where T : Component
    {
        GameObject go = Make(name, parent);
        go.transform.localPosition = new Vector3(x, 0f, z);
        go.AddComponent<Collider>();
        return go.AddComponent<T>();
    }

    EatFoodStage MakeEatFoodStage(Transform level)
    {
        // Each EatFoodStage gets its own clips and its own overeating dialogue.
        EatFoodStage stage = Make("EatFoodStage", level).AddComponent<EatFoodStage>();
        stage.EatingFoodAudio = Clip("Eating", 0.5f);
        stage.NutrientsChangingAudio = Clip("Nutrients", 0.5f);
        stage.FitnessLevelUpAudio = Clip("Level Up", 0.5f);
        stage.FitnessLevelDownAudio = Clip("Level Down", 0.5f);
        stage.OvereatDialogue = Talk("Whoa, too much! The alien is stuffed.");
        return stage;
    }

    GameObject MakeParticlesPrefab(string name)
    {
        // Each particle template carries a KillParticles component alongside its ParticleSystem.
        GameObject go = Make(name, m_Prefabs.transform);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<KillParticles>();
        return go;
    }

    GameObject MakeExplosionPrefab()
    {
        GameObject go = Make("ExplosionFx", m_Prefabs.transform);
        Explosion explosion = go.AddComponent<Explosion>();
        // One curve instance serves all five explosion curves, so changing it affects all of them.
        var up = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        explosion.ScaleCurve = up;
        explosion.DisplacementCurve = up;
        explosion.ClipCurve = up;
        explosion.RampMinCurve = up;
        explosion.RampMaxCurve = up;
        go.AddComponent<Renderer>();
        return go;
    }

    // Lookups for the commands

    /// <summary>
    /// Clicks the active button named so, or whose path ends so, or whose label says so, on the top
    /// page first; a button that is not interactable only prints a refusal.
    /// </summary>
    public bool Click(string name)
    {
        // The label check runs only for a button whose name and path did not match.
        Button button = Find<Button>(name, b => ScreenPrinter.Labels(b).Contains(name));
        if (button == null)
        {
            Console.WriteLine("click " + name + ": no such button");
            return false;
        }
        // Program runs a frame only when this returns true, so a refused click does not advance
        // time.
        if (!button.IsInteractable())
        {
            Console.WriteLine("click " + name + ": not interactable");
            return false;
        }
        button.onClick.Invoke();
        return true;
    }

    public bool Type(string name, string text)
    {
        // The label check always fails, so an input field is matched only by its name or path.
        InputField input = Find<InputField>(name, i => false);
        if (input == null)
        {
            Console.WriteLine("type " + name + ": no such input");
            return false;
        }
        input.text = text;
        return true;
    }

    T Find<T>(string name, Func<T, bool> labelled) where T : Component
    {
        // Enumerable.Reverse walks Stack from its last entry back to its first, so the most
        // recently shown page is searched first. Inactive pages are skipped.
        foreach (Page page in Enumerable.Reverse(Stack).Where(p => p.gameObject.activeInHierarchy))
        {
            // Without includeInactive, GetComponentsInChildren returns only active components, in
            // hierarchy order. The first match wins, so "Continue" on a page with two such buttons
            // selects the earlier one.
            foreach (T found in page.GetComponentsInChildren<T>())
            {
                string path = ScreenPrinter.PathOf(found.transform, page);
                // Matching tries the object's name, then the full path from PathOf, then a path
                // suffix after a "/". For example, "Callout/Start" matches a path ending in
                // "/Callout/Start". The label check comes last.
                if (found.name == name || path == name || path.EndsWith("/" + name) || labelled(found))
                {
                    return found;
                }
            }
        }
        return null;
    }

    // Object helpers

    static GameObject Make(string name, Transform parent)
    {
        var go = new GameObject(name);
        // Passing false keeps local values, so a new object starts at its parent's origin.
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Ui(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        // Every UI object gets a RectTransform, which the HUD code reads back with GetComponent.
        go.AddComponent<RectTransform>();
        return go;
    }

    static T MakePage<T>(GameObject set, string name) where T : Page
    {
        GameObject go = Ui(name, set.transform);
        // Every page carries a CanvasGroup.
        go.AddComponent<CanvasGroup>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A part of a page that its animator's states show and hide.
    /// </summary>
    static T Part<T>(T part) where T : Component
    {
        part.gameObject.AddComponent<CanvasGroup>();
        return part;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button MakeButton(string name, Transform parent, string label)
    {
        GameObject go = Ui(name, parent);
        // The label child is always named "Text", so a button can be clicked by its own name, by
        // "Name/Text" paths, or by the label text.
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        Label("Text", go.transform, label);
        return button;
    }

    static Sprite Blank()
    {
        // A fresh 64x64 texture is made for each blank sprite.
        return new Sprite(new Texture2D(64, 64));
    }

    static AudioClip Clip(string name, float length)
    {
        return new AudioClip(name, length);
    }

    /// <summary>
    /// Lines alternate between Doc Bohdie on the left and Director Scarlett on the right.
    /// </summary>
    static Dialogue Talk(params string[] lines)
    {
        // Even indexes go left to Doc Bohdie and odd ones right to Director Scarlett. Talk("a",
        // "b", "c") therefore gives left, right, left. ShowOnce is false for every dialogue built
        // here.
        return new Dialogue
        {
            ShowOnce = false,
            Lines = lines.Select((text, i) => new Line
            {
                PanelType = i % 2 == 0 ? PanelType.Left : PanelType.Right,
                Character = i % 2 == 0 ? Character.DocBohdie : Character.DirectorScarlett,
                Text = text,
            }).ToArray(),
        };
    }
}
