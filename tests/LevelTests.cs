/*
 * Plays levels and stages inside the game's scene through their own public calls, checking the
 * page stack, the texts shown and the events raised. GameScene.Start or StartOnMap builds the
 * scene, Run advances time, and the stack is compared by page names.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The levels and stages started by their public calls on the game's scene.
/// </summary>
public class LevelTests : SceneTest
{
    [Fact]
    public void ForcedChoiceLevelRunsTheEatFoodStageThenReturnsToTheMap()
    {
        Scene scene = GameScene.StartOnMap();
        // A mission is chosen before LoadLevel: the first mission of the first star's planetary
        // system.
        Core.Instance.CurrentMission = Core.Instance.Stars[0].PlanetarySystem.Missions[0];

        Core.Instance.LoadLevel<ForcedChoiceLevel>();
        Run(1.5f);
        Assert.IsType<ForcedChoiceLevel>(Core.Instance.CurrentLevel);
        Assert.Equal(new[] { "FovWarningPage", "HudPage", "NutrientsPage" }, scene.Stack.Select(p => p.name));
        Assert.NotEqual(string.Empty, Core.Instance.FoodInfoLeft.FoodName.text);

        // Choosing the left food and waiting 4 s must raise FitnessLevel to at least 1. The HUD's
        // Start Mission button then leads back to MapLevel and the map pages.
        Core.Instance.FoodButtonLeft.Button.onClick.Invoke();
        Run(4f);
        Assert.True(Core.Instance.FitnessLevel >= 1);

        Core.Instance.PageSet.GetPage<HudPage>().StartMissionButton.onClick.Invoke();
        Run(1.5f);
        Assert.IsType<MapLevel>(Core.Instance.CurrentLevel);
        Assert.Equal(new[] { "FovWarningPage", "HudPage", "MapPage", "Map3dPage" }, scene.Stack.Select(p => p.name));
    }

    [Fact]
    public void IntroStageShowsTheCutsceneThenItsMessageUntilContinue()
    {
        Scene scene = GameScene.Start();
        IntroStage intro = Core.Instance.GetComponentsInChildren<IntroStage>(true)[0];
        int ended = 0;
        // Counts StageEnded so the test can show it fires only after Continue, and exactly once.
        intro.StageEnded += stage => ended++;

        intro.StartStage();
        Run(1f);
        Assert.Same(Core.Instance.PageSet.GetPage<CutscenePage>(), Core.Instance.PageSet.CurrentPage);

        // Space ends the cutscene, after which the intro page becomes current with its message.
        EngineLoop.PressKeys(KeyCode.Space);
        Run(1.5f);
        IntroPage page = Core.Instance.PageSet.GetPage<IntroPage>();
        Assert.Same(page, Core.Instance.PageSet.CurrentPage);
        Assert.Equal("A long way from home...\nThe alien needs your help.", page.transform.FindChild("Background/Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(0, ended);

        Assert.True(scene.Click("Continue"));
        Run(1f);
        Assert.Equal(1, ended);
        Assert.DoesNotContain(page, scene.Stack);
    }

    [Fact]
    public void OutroStageShowsItsMessageThenClosesEveryPage()
    {
        Scene scene = GameScene.StartOnMap();
        OutroStage outro = Core.Instance.GetComponentsInChildren<OutroStage>(true)[0];
        int ended = 0;
        outro.StageEnded += stage => ended++;

        outro.StartStage();
        Run(1f);
        OutroPage page = Core.Instance.PageSet.GetPage<OutroPage>();
        Assert.Same(page, Core.Instance.PageSet.CurrentPage);
        Assert.Equal("The alien is healthy again.\nThank you, pilot!", page.transform.FindChild("Background/Text").GetComponent<UnityEngine.UI.Text>().text);

        Assert.True(scene.Click("Continue"));
        // After Continue and 5 s the outro must have ended once and left the stack empty.
        Run(5f);
        Assert.Equal(1, ended);
        Assert.Empty(scene.Stack);
    }
}
