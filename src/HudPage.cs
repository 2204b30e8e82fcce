/*
 * Drives the in-game HUD. Each frame it copies the seed and coin counts into their texts, and it
 * paces a ship marker along an arc. Each Setup*Transition method first clears PageTransition. It
 * then shows or hides the food controls, meters, tracker, coin and seed widgets for one phase.
 * Finally it queues the widgets that animate, so the HUD's look depends on which Setup method was
 * called last before the page transitions. The pause button pushes the pause page as a dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudPage : TransitionPage {

    public Button PauseButton;
    public Button StartMissionButton;
    public RectTransform ShipTracker;
    public RectTransform Ship;
    public RectTransform TrimTop;
    public RectTransform Time;
    public RectTransform InfoBar;
    public RectTransform FitnessMeter;
    public RectTransform ShieldMeter;
    public RectTransform Meters;
    public RectTransform Coins;
    public RectTransform Seeds;

    /// <summary>
    /// Last values written to the texts. The value -1 makes the first LateUpdate write both texts,
    /// as long as the counts are never -1 themselves.
    /// </summary>
    private int m_LastShields = -1;
    private int m_LastSeeds = -1;
    private int m_LastCoins = -1;

    protected override void Awake() {
        base.Awake();
        PauseButton.onClick.AddListener(Pause_Click);
        PageTransition.InLength = 0.5f;
        PageTransition.OutLength = 0.5f;
    }

    public override void Show() {
        base.Show();
    }

    /// <summary>
    /// Looks up a text child only when its count has changed since the last frame. Seeds and coins
    /// use different child paths, "gathered" and "Text", so renaming either child in the hierarchy
    /// stops that counter updating.
    /// </summary>
    protected void LateUpdate() {
        if (Core.Instance.Seeds != m_LastSeeds) {
            var text = transform.FindChild("Meters/Seeds/gathered").GetComponent<Text>();
            text.text = Core.Instance.Seeds.ToString();
            m_LastSeeds = Core.Instance.Seeds;
        }

        if (Core.Instance.Coins != m_LastCoins) {
            var text = transform.FindChild("Meters/Coins/Text").GetComponent<Text>();
            text.text = Core.Instance.Coins.ToString();
            m_LastCoins = Core.Instance.Coins;
        }
    }

    public void Pause_Click() {
        Core.Instance.PageSet.GetPage<PausePage>().PushDialog();
    }

    public void SetupIntroTransition() {
        PageTransition.Clear();

        Core.Instance.FoodButtonRight.gameObject.SetActive(false);
        Core.Instance.FoodInfoRight.gameObject.SetActive(false);
        Core.Instance.FoodButtonLeft.gameObject.SetActive(false);
        Core.Instance.FoodInfoLeft.gameObject.SetActive(false);
        this.FitnessMeter.gameObject.SetActive(false);
        this.ShieldMeter.gameObject.SetActive(false);
        this.ShipTracker.gameObject.SetActive(false);
        this.Coins.gameObject.SetActive(true);
        this.Seeds.gameObject.SetActive(true);
        this.StartMissionButton.gameObject.SetActive(false);

        // The same set of widgets as SetupMapTransition is shown, but here the top trim, time,
        // info bar and meters are also queued to animate from their screen edges.
        PageTransition.Add(TransitionType.Top, TrimTop, true, true);
        PageTransition.Add(TransitionType.Top, Time, true, true);
        PageTransition.Add(TransitionType.Bottom, InfoBar, true, true);
        PageTransition.Add(TransitionType.Bottom, Meters, true, true);
    }

    /// <summary>
    /// Sets the same visibility as the intro, but after clearing it queues nothing, so no HUD
    /// element animates.
    /// </summary>
    public void SetupMapTransition() {
        PageTransition.Clear();

        Core.Instance.FoodButtonRight.gameObject.SetActive(false);
        Core.Instance.FoodInfoRight.gameObject.SetActive(false);
        Core.Instance.FoodButtonLeft.gameObject.SetActive(false);
        Core.Instance.FoodInfoLeft.gameObject.SetActive(false);
        this.FitnessMeter.gameObject.SetActive(false);
        this.ShieldMeter.gameObject.SetActive(false);
        this.ShipTracker.gameObject.SetActive(false);
        this.Coins.gameObject.SetActive(true);
        this.Seeds.gameObject.SetActive(true);
        this.StartMissionButton.gameObject.SetActive(false);
    }

    public void SetupEatFoodTransition() {
        PageTransition.Clear();

        Core.Instance.FoodButtonRight.gameObject.SetActive(true);
        Core.Instance.FoodInfoRight.gameObject.SetActive(true);
        Core.Instance.FoodButtonLeft.gameObject.SetActive(true);
        Core.Instance.FoodInfoLeft.gameObject.SetActive(true);
        this.FitnessMeter.gameObject.SetActive(true);
        this.ShieldMeter.gameObject.SetActive(true);
        this.ShipTracker.gameObject.SetActive(false);
        this.Coins.gameObject.SetActive(false);
        this.Seeds.gameObject.SetActive(false);
        this.StartMissionButton.gameObject.SetActive(false);

        // The shield meter's two flags are (true, false) here and (false, true) in
        // SetupSeedRunnerTransition, so these two phases are set up as a pair for that meter.
        PageTransition.Add(TransitionType.Top, this.ShieldMeter, true, false);
        PageTransition.Add(TransitionType.Right, Core.Instance.FoodButtonRight.transform, true, true);
        PageTransition.Add(TransitionType.Left, Core.Instance.FoodButtonLeft.transform, true, true);
        PageTransition.Add(TransitionType.Bottom, Core.Instance.FoodInfoRight.transform, true, true);
        PageTransition.Add(TransitionType.Bottom, Core.Instance.FoodInfoLeft.transform, true, true);
        PageTransition.Add(TransitionType.Bottom, this.FitnessMeter.transform, true, true);
        PageTransition.Add(TransitionType.Bottom, this.StartMissionButton.transform, true, true);

        // The alien is given three one-unit transforms: the offscreen mark, then the eat-food
        // mark, then the offscreen mark again. It moves in from offscreen, stays at the eating
        // spot, and leaves the same way it came.
        var alienIn = new TransitionTransform(Core.Instance.Alien.OffscreenMark, 1f);
        var alienStay = new TransitionTransform(Core.Instance.Alien.EatFoodMark, 1f);
        var alienOut = new TransitionTransform(Core.Instance.Alien.OffscreenMark, 1f);
        PageTransition.Add(Core.Instance.Alien.transform, alienIn, alienStay, alienOut);
    }

    public void SetupSeedRunnerTransition() {
        PageTransition.Clear();

        Core.Instance.FoodButtonRight.gameObject.SetActive(false);
        Core.Instance.FoodInfoRight.gameObject.SetActive(false);
        Core.Instance.FoodButtonLeft.gameObject.SetActive(false);
        Core.Instance.FoodInfoLeft.gameObject.SetActive(false);
        this.FitnessMeter.gameObject.SetActive(false);
        this.ShieldMeter.gameObject.SetActive(true);
        this.ShipTracker.gameObject.SetActive(true);
        this.Coins.gameObject.SetActive(true);
        this.Seeds.gameObject.SetActive(true);
        this.StartMissionButton.gameObject.SetActive(false);

        PageTransition.Add(TransitionType.Top, this.ShieldMeter, false, true);
        PageTransition.Add(TransitionType.Top, this.ShipTracker, true, true);
    }

    public void HighlightTime(bool highlight) {

    }

    /// <summary>
    /// Maps progress to the ship's anchored position. x runs linearly from -511 to 421. y is -45
    /// minus 35 times (1 - |x|/466), so the ship dips toward -80 near x = 0. For example,
    /// percentComplete 0.5 gives x = -45 and y ≈ -76.6, while 0 gives x = -511 and y ≈ -41.6.
    /// percentComplete is used without clamping.
    /// </summary>
    public void SetShipPosition(float percentComplete) {
        const float left = -511;
        const float right = 421;
        const float halfWidth = (right - left) / 2;

        const float middle = -45;
        const float top = -80;

        var offset = Ship.anchoredPosition;
        offset.x = left + (right - left) * percentComplete;
        offset.y = middle - (middle - top) * (1 - Mathf.Abs(left + (right - left) * percentComplete) / (halfWidth));
        Ship.anchoredPosition = offset;
    }
}
