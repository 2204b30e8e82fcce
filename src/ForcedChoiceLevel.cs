/*
 * Runs a single eating stage: StartLevel subscribes to the stage's events, resets the camera
 * rotation, reloads food data, unpauses face tracking and starts the stage; when that stage ends
 * the map level loads. EndLevel unsubscribes and pauses face tracking again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForcedChoiceLevel : Level
{
    public EatFoodStage EatFoodStage;

    public override void StartLevel()
    {
        EatFoodStage.StageStarted += StageStarted;
        EatFoodStage.StageEnded += StageEnded;

        Core.Instance.GameCamera.transform.rotation = Quaternion.identity;

        // Load clears the active target and menu, so they must be selected again before any food
        // pair or score is requested.
        Core.Instance.FoodData.Load();

        base.StartLevel();

        Core.Instance.RealSense.FacePaused = false;

        CurrentStage = EatFoodStage;
        EatFoodStage.StartStage();
    }

    public override void EndLevel()
    {
        EatFoodStage.StageStarted -= StageStarted;
        EatFoodStage.StageEnded -= StageEnded;

        Core.Instance.RealSense.FacePaused = true;

        base.EndLevel();
    }

    protected override void Update()
    {
        base.Update();
    }

    private void StageStarted(Stage stage)
    {
    }

    private void StageEnded(Stage stage)
    {
        if(stage == EatFoodStage)
        {
            Core.Instance.LoadLevel<MapLevel>();
        }
    }
}
