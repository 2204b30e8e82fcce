/*
 * Runs the game as a separate host process through GameProcess and plays it with text commands
 * such as face, hand, click, key, type and wait. Each Play call returns the screen as text.
 * Assertions look for lines such as the page stack, buttons, texts, meters and states, with
 * "(paused)" marking a paused game. Each test starts in a new folder, and some check the ini file
 * the game saved there. Command-line flags such as --no-camera, --hand-tracking, --cheats and
 * --quickplay change how the game starts.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The game's jobs, played through the host program the way a player plays them.
/// </summary>
public class PlayTests
{
    [Fact]
    public void StartsOnTheTitleWithTheCamera()
    {
        // Each GameProcess sits in a using block, so it is disposed even when an assertion fails.
        using (var game = new GameProcess(GameProcess.NewFolder()))
        {
            // face 0 0 600 is the face position most tests start from; half a second later the
            // title is expected on the stack.
            string screen = game.Play("face 0 0 600", "wait 0.5");

            // The trailing newline pins the stack to TitlePage alone, rather than matching the
            // start of a longer stack.
            Assert.Contains("stack: TitlePage\n", screen);
            Assert.Contains("button Play: Play", screen);
        }
    }

    [Fact]
    public void StartsOnTheMissingCameraPageWithoutItAndExitQuits()
    {
        string folder = GameProcess.NewFolder();
        using (var game = new GameProcess(folder, "--no-camera"))
        {
            // Without the camera, start-up shows RealsenseMissingPage. Exit then ends the process,
            // Play returns an empty screen, and the ini file exists.
            Assert.Contains("stack: RealsenseMissingPage\n", game.Play("wait 0.5"));

            Assert.Equal(string.Empty, game.Play("click Exit", "wait 1"));
            Assert.True(game.HasExited);
            Assert.True(File.Exists(IniFile(folder)));
        }
    }

    [Fact]
    public void PrivacyPageOpensFromTheTitleAndGoesBack()
    {
        using (var game = new GameProcess(GameProcess.NewFolder()))
        {
            string screen = game.Play("face 0 0 600", "wait 0.5", "click Privacy", "wait 1");
            Assert.Contains("stack: TitlePage > PrivacyPage\n", screen);
            // No [TitlePage] section appears while the privacy page covers the title.
            Assert.DoesNotContain("[TitlePage]", screen);

            screen = game.Play("click Back", "wait 1");
            Assert.Contains("stack: TitlePage\n", screen);
            Assert.Contains("button Play: Play", screen);
        }
    }

    [Fact]
    public void IntroShowsTheHudTheCutsceneAndThePreLoginDialogue()
    {
        using (var game = new GameProcess(GameProcess.NewFolder()))
        {
            // Two Play clicks lead from the title to the cutscene over the HUD, with the pause
            // button shown.
            string screen = game.Play("face 0 0 600", "wait 0.5", "click Play", "click Play", "wait 1");
            Assert.Contains("stack: FovWarningPage > HudPage > CutscenePage\n", screen);
            Assert.Contains("button PauseButton: Pause", screen);

            screen = game.Play("wait 3");
            Assert.Contains("[DialoguePage] state LeftPanelOpen", screen);
            Assert.Contains("text LeftPanel/Dialogue: Doc Bohdie here.", screen);

            // Next on the right panel and then the left switch the dialogue to the right panel,
            // and the left panel's lines drop out of the screen.
            screen = game.Play("click RightPanel/Next", "click LeftPanel/Next", "wait 1");
            Assert.Contains("[DialoguePage] state RightPanelOpen", screen);
            Assert.Contains("text RightPanel/Name: Director Scarlett", screen);
            Assert.DoesNotContain("LeftPanel/", screen);

            Assert.Contains("stack: FovWarningPage > HudPage > LoginPage\n", game.Play("click RightPanel/Next", "wait 1.5"));
            // The log must hold exactly one Start Level line for MapLevel, the regex allowing any
            // number of spaces before the name.
            Assert.Single(Regex.Matches(game.Log, "Start Level: +MapLevel"));
        }
    }

    [Fact]
    public void NewFaceLogsInWithATypedName()
    {
        string folder = GameProcess.NewFolder();
        using (var game = new GameProcess(folder))
        {
            // A face new to this folder brings the registration state with Submit disabled, and
            // clicking it while disabled leaves that state.
            string screen = game.PlayToLogin("0", "wait 4.5");
            Assert.Contains("[LoginPage] state Registration", screen);
            Assert.Contains("button Submit: Submit (disabled)", screen);

            screen = game.Play("click Submit", "type Name Ann");
            Assert.Contains("[LoginPage] state Registration", screen);
            Assert.Contains("button Submit: Submit\n", screen);

            // Submitting the typed name switches to confirmation showing that name and removes the
            // Submit button.
            screen = game.Play("click Submit", "wait 1");
            Assert.Contains("[LoginPage] state Confirmation", screen);
            Assert.Contains("text Welcome: Ann", screen);
            Assert.DoesNotContain("button Submit", screen);

            screen = game.Play("wait 2", "click LeftPanel/Next", "wait 1", "click RightPanel/Next", "wait 1.5");
            Assert.Contains("stack: FovWarningPage > HudPage > MapPage > Map3dPage\n", screen);
            game.Quit();
        }
        // After Quit, the ini file in the folder must hold the name under User_1, the key form
        // IniFileTests also uses.
        Assert.Contains("User_1=Ann", File.ReadAllText(IniFile(folder)));
    }

    [Fact]
    public void KnownFaceIsRecognisedOnALaterStart()
    {
        string folder = GameProcess.NewFolder();
        using (var game = new GameProcess(folder))
        {
            // The first process reaches the map and quits. The second, on the same folder, goes
            // straight to confirmation with the name registered before.
            game.PlayToMap();
            game.Quit();
        }
        using (var game = new GameProcess(folder))
        {
            string screen = game.PlayToLogin("0", "wait 2");

            Assert.Contains("[LoginPage] state Confirmation", screen);
            Assert.Contains("text Welcome: Ann", screen);
        }
    }

    [Fact]
    public void GalaxyMapOpensAnUnlockedStarAndItsFirstMission()
    {
        using (var game = new GameProcess(GameProcess.NewFolder()))
        {
            string screen = game.PlayToMap();
            // Orion is listed as locked, and clicking it leaves the map in OpenGalaxy with no
            // mission buttons. Andromeda opens its star and its missions.
            Assert.Contains("button Stars/Orion/StarButtonBr(Clone): Orion (locked)", screen);

            screen = game.Play("click Orion", "wait 1.2");
            Assert.Contains("[MapPage] state OpenGalaxy", screen);
            Assert.DoesNotContain("Missions/", screen);

            screen = game.Play("click Andromeda", "wait 1.2");
            Assert.Contains("[MapPage] state OpenStar", screen);
            Assert.Contains("button Missions/MissionButtonBr(Clone): Asteroid Alley (locked)", screen);

            // After the locked mission's Start, the map pages stay on the stack. First Flight's
            // callout opens while the locked mission's stays closed.
            screen = game.Play("click Asteroid Alley", "click Start", "wait 2", "click First Flight");
            Assert.Contains("stack: FovWarningPage > HudPage > MapPage > Map3dPage\n", screen);
            Assert.Contains("state Missions/MissionButtonTl(Clone)/Callout: callout_open", screen);
            Assert.Contains("state Missions/MissionButtonBr(Clone)/Callout: callout_close", screen);

            // Back returns from the star to the galaxy, removing the mission buttons and the Back
            // button itself.
            screen = game.Play("click Back", "wait 1.2");
            Assert.Contains("[MapPage] state OpenGalaxy", screen);
            Assert.DoesNotContain("Missions/", screen);
            Assert.DoesNotContain("button Back", screen);
        }
    }

    [Fact]
    public void EatFoodStageFeedsTheAlienUntilItOvereats()
    {
        using (var game = new GameProcess(GameProcess.NewFolder()))
        {
            game.PlayToMap();
            string screen = game.PlayToEatFood();
            // Fitness starts at 0, one energy meter reads 0.24, and Start Mission is absent until
            // food is eaten.
            Assert.Contains("stack: FovWarningPage > HudPage > NutrientsPage\n", screen);
            Assert.Contains("fitness level: 0", screen);
            Assert.DoesNotContain("StartMissionButton", screen);
            Assert.Matches("meter Nutrients (Left|Right)/Energy: 0.24", screen);

            // FoodButton is given the current screen and a food name, because the food can sit on
            // the left or the right.
            screen = game.Play("click " + GameProcess.FoodButton(screen, "Garden Salad"), "wait 4");
            // The salad brings vitamins to 0.30, fitness to 2, four shields and Start Mission. One
            // pizza then brings fitness to 3, and a second pizza brings the overeating dialogue
            // with fitness back at 0.
            Assert.Contains("meter InfoBar/Vitamins: 0.30", screen);
            Assert.Contains("fitness level: 2", screen);
            Assert.Contains("text ShieldMeter/Shields: 4", screen);
            Assert.Contains("button StartMissionButton: Start Mission\n", screen);
            Assert.Contains("FoodName: Chicken Wrap", screen);

            screen = game.Play("click " + GameProcess.FoodButton(screen, "Pizza"), "wait 4");
            Assert.Contains("fitness level: 3", screen);

            screen = game.Play("click " + GameProcess.FoodButton(screen, "Pizza"), "wait 4.5");
            Assert.Contains("text LeftPanel/Dialogue: Whoa, too much!", screen);
            Assert.Contains("fitness level: 0", screen);

            // Dismissing that dialogue returns to the map pages.
            Assert.Contains("stack: FovWarningPage > HudPage > MapPage > Map3dPage\n", game.Play("click LeftPanel/Next", "wait 2"));
        }
    }

    [Fact]
    public void SeedRunnerIsSteeredByTheHead()
    {
        using (var game = new GameProcess(GameProcess.NewFolder()))
        {
            string screen = game.PlayToRunner();
            Assert.Contains("stack: FovWarningPage > HudPage > HandWavePage\n", screen);

            Assert.Contains("stack: FovWarningPage > HudPage > FaceRecognitionPage\n", game.Play("click Continue", "wait 1"));

            // The ship starts four seconds after Continue: into the left lane for the seed, back to
            // the middle for the coin and into the asteroid.
            screen = game.Play("wait 2", "face 100 0 600", "wait 2.9", "face 0 0 600", "wait 7");
            // The summary is expected to show one seed, one coin, three shields and a ship tracker
            // reading of 421.
            Assert.Contains("[SeedRunnerSummaryPage]", screen);
            Assert.Contains("text Seeds: 1", screen);
            Assert.Contains("text Coins: 1", screen);
            Assert.Contains("text ShieldMeter/Shields: 3", screen);
            Assert.Contains("ship tracker: 421\n", screen);

            Assert.Contains("text LeftPanel/Dialogue: Great flying!", game.Play("click Continue", "wait 1"));

            // Back on the map, the seed and coin meters show the run's totals.
            screen = game.Play("click LeftPanel/Next", "wait 1.5");
            Assert.Contains("stack: FovWarningPage > HudPage > MapPage > Map3dPage\n", screen);
            Assert.Contains("text Meters/Seeds/gathered: 1", screen);
            Assert.Contains("text Meters/Coins/Text: 1", screen);
        }
    }

    [Fact]
    public void FovWarningTellsWhichWayToMove()
    {
        using (var game = new GameProcess(GameProcess.NewFolder()))
        {
            // With 300 given to PlayToLogin the warning asks to move right. A face at Z 300 asks
            // to move away, no face reports it lost, and a face back at 0 0 600 clears the text.
            Assert.Contains("text Background/Text: Move Right", game.PlayToLogin("300", "wait 2"));
            Assert.Contains("text Background/Text: Move Away", game.Play("face 0 0 300", "wait 0.2"));
            Assert.Contains("text Background/Text: Face not found", game.Play("noface", "wait 1"));
            Assert.DoesNotContain("Background/Text", game.Play("face 0 0 600", "wait 0.2"));
        }
    }

    [Fact]
    public void LosingTheFacePausesTheRunUntilItIsBack()
    {
        using (var game = new GameProcess(GameProcess.NewFolder()))
        {
            game.PlayToRunner();
            game.Play("click Continue", "wait 6");

            // Losing the face for 2.5 s during the run puts up FaceWarningPage with the game
            // paused. 4 s after the face returns, only the two base pages are left.
            Assert.Contains("stack: FovWarningPage > HudPage > FaceWarningPage  (paused)", game.Play("noface", "wait 2.5"));

            Assert.Contains("stack: FovWarningPage > HudPage\n", game.Play("face 0 0 600", "wait 4"));
        }
    }

    [Fact]
    public void HandTrackingSteersByTheHand()
    {
        using (var game = new GameProcess(GameProcess.NewFolder(), "--hand-tracking"))
        {
            game.PlayToRunner();

            Assert.Contains("stack: FovWarningPage > HudPage > HandRecognitionPage\n", game.Play("click Continue", "wait 1"));

            // With --hand-tracking the recognition page is HandRecognitionPage, and losing the
            // hand pauses the game under HandWarningPage.
            Assert.Contains("stack: FovWarningPage > HudPage > HandWarningPage  (paused)", game.Play("hand 0.1 0 0.5", "wait 4", "nohand", "wait 2.5"));

            // Holding the hand at x 0.1 for 12 s is expected to gather one seed and no coin.
            string screen = game.Play("hand 0.1 0 0.5", "wait 12");
            Assert.Contains("text Seeds: 1", screen);
            Assert.Contains("text Coins: 0", screen);
        }
    }

    [Fact]
    public void PauseMenuResumesHelpsQuitsTheLevelAndExits()
    {
        using (var game = new GameProcess(GameProcess.NewFolder()))
        {
            game.PlayToMap();

            // Escape opens the pause page with the game paused, and Resume clears the paused mark.
            string screen = game.Play("key Escape", "wait 0.5");
            Assert.Contains("> PausePage  (paused)", screen);
            Assert.DoesNotContain("(paused)", game.Play("click Resume", "wait 0.6"));

            // Help's Eating tab shows its text and hides the overview tab, and Back returns to the
            // pause page.
            screen = game.Play("key Escape", "wait 0.5", "click Help", "wait 1", "click Eating");
            Assert.Contains("> HelpPage  (paused)", screen);
            Assert.Contains("text EatingTab:", screen);
            Assert.DoesNotContain("text OverviewTab:", screen);
            Assert.Contains("> PausePage  (paused)", game.Play("click Back", "wait 1"));

            // Quit Level returns to the title alone. From a new game, Exit Game ends the process
            // with an empty screen.
            Assert.Contains("stack: TitlePage\n", game.Play("click Quit Level", "wait 1"));

            game.Play("click Play", "wait 4", "key Escape", "wait 0.5");
            Assert.Equal(string.Empty, game.Play("click Exit Game", "wait 0.5"));
            Assert.True(game.HasExited);
        }
    }

    [Fact]
    public void CheatsStartTheQuickMissionFillTheMetersSpendTheShieldsAndSkipTheRun()
    {
        using (var game = new GameProcess(GameProcess.NewFolder(), "--cheats"))
        {
            game.PlayToMap();
            // With --cheats, R starts a quick mission, and F fills the meters, so carbs read 1.00.
            game.Play("key R", "wait 2", "click LeftPanel/Next", "wait 1.5");
            Assert.Contains("meter InfoBar/Carbs: 1.00", game.Play("key F"));

            game.Play("key Escape", "wait 0.5", "click Quit Level", "wait 1.5");
            // R with LeftShift leads to the run. S sets the shields to 5, and S with LeftShift to
            // 0. The summary then comes within 4 s, and the dialogue reports the ship wrecked.
            game.Play("key R LeftShift", "wait 1", "click LeftPanel/Next", "wait 1.5", "click Continue", "wait 6");
            Assert.Contains("text ShieldMeter/Shields: 5", game.Play("key S"));
            Assert.Contains("text ShieldMeter/Shields: 0", game.Play("key S LeftShift"));
            Assert.Contains("[SeedRunnerSummaryPage]", game.Play("wait 4"));
            Assert.Contains("text LeftPanel/Dialogue: The ship is wrecked.", game.Play("click Continue", "wait 1"));
            Assert.Contains("stack: FovWarningPage > HudPage > MapPage > Map3dPage\n", game.Play("click LeftPanel/Next", "wait 1.5"));

            game.Play("key R LeftShift", "wait 1", "click LeftPanel/Next", "wait 1.5", "click Continue", "wait 6");
            // In a new run, W reaches the summary within 2.5 s.
            Assert.Contains("[SeedRunnerSummaryPage]", game.Play("key W", "wait 2.5"));
        }
    }

    [Fact]
    public void EditorDebugAndQuickPlaySkipTheIntroAndShowScores()
    {
        string folder = GameProcess.NewFolder();
        // The ini file is expected under folder, the second folder argument. With these flags Play
        // goes straight to the map, and food names carry a number in brackets.
        using (var game = new GameProcess(GameProcess.NewFolder(), folder, new[] { "--editor", "--debug", "--quickplay", "--no-camera" }))
        {
            Assert.Contains("stack: TitlePage\n", game.Play("wait 0.5"));
            Assert.Contains("stack: FovWarningPage > HudPage > MapPage > Map3dPage\n", game.Play("click Play", "wait 1.5"));

            string screen = game.Play("click Andromeda", "wait 1.2", "click First Flight", "click Start", "wait 2");
            Assert.Contains("stack: FovWarningPage > HudPage > NutrientsPage\n", screen);
            Assert.Contains("FoodName: Garden Salad[3.12]", screen);
            game.Quit();
        }
        Assert.True(File.Exists(IniFile(folder)));
    }

    /// <summary>
    /// The one ini file the game saved under the folder.
    /// </summary>
    static string IniFile(string folder)
    {
        // Assert.Single fails unless exactly one ini file is found in the folder and its
        // subfolders, and returns that file's path.
        return Assert.Single(Directory.GetFiles(folder, "*.ini", SearchOption.AllDirectories));
    }
}
