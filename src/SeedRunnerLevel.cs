/*
 * Level that runs an optional food stage, then the seed-runner stage, then loads the map level.
 * StartLevel subscribes to both stages' events before starting the first stage, and EndLevel
 * removes the same handlers; StageEnded advances the sequence.
 */
using UnityEngine;

public class SeedRunnerLevel : Level
{
    public EatFoodStage EatFoodStage;
    public SeedRunnerStage SeedRunnerStage;

    // Level override
    public override void StartLevel()
    {
        EatFoodStage.StageStarted += StageStarted;
        EatFoodStage.StageEnded += StageEnded;
        SeedRunnerStage.StageStarted += StageStarted;
        SeedRunnerStage.StageEnded += StageEnded;

        base.StartLevel();

        // The mission decides whether the food stage runs first; otherwise play starts directly in
        // the seed runner.
        if ( Core.Instance.CurrentMission.PlayEatFoodStage )
        {
            CurrentStage = EatFoodStage;
        }
        else
        {
            CurrentStage = SeedRunnerStage;
        }

        CurrentStage.StartStage();
    }

    public override void EndLevel()
    {
        EatFoodStage.StageStarted -= StageStarted;
        EatFoodStage.StageEnded -= StageEnded;
        SeedRunnerStage.StageStarted -= StageStarted;
        SeedRunnerStage.StageEnded -= StageEnded;

        base.EndLevel();
    }

    protected override void Update()
    {
        base.Update();

        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            Core.Instance.PageSet.GetPage<PausePage>().PushDialog();
        }
    }

    void StageStarted(Stage stage)
    {
    }

    void StageEnded(Stage stage)
    {
        // Ending the food stage always leads into the seed runner; ending the seed runner leaves
        // for the map.
        if ( stage == EatFoodStage )
        {
            CurrentStage = SeedRunnerStage;
            CurrentStage.StartStage();
        }
        else if ( stage == SeedRunnerStage )
        {
            Core.Instance.LoadLevel<MapLevel>();
        }
    }
}
