using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the seeds and coins of the run that just ended and adds them to the player's totals.
/// </summary>
public class SeedRunnerSummaryPage : TransitionPage
{
    public Text Seeds;
    public Text Coins;
    public Button Continue;

    protected override void Awake()
    {
        base.Awake();
        Continue.onClick.AddListener(Continue_Click);
        PageTransition.Add(TransitionType.Fade, transform, true, true);
    }

    public override void Show()
    {
        base.Show();

        SeedRunnerStage stage = ((SeedRunnerLevel)Core.Instance.CurrentLevel).SeedRunnerStage;
        Seeds.text = stage.SeedsCollected.ToString();
        Coins.text = stage.CoinsCollected.ToString();
        Core.Instance.Seeds += stage.SeedsCollected;
        Core.Instance.Coins += stage.CoinsCollected;
    }

    public void Continue_Click()
    {
        TransitionToPop();
    }
}
