/*
 * Help screen with three tabs, one active at a time: each tab button activates its own tab and
 * deactivates the other two. Awake wires the buttons, opens the Overview tab and adds a fade
 * transition. The Back button and OnBack both go to the PausePage dialog.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;




public class HelpPage : TransitionPage
{
    public GameObject OverviewTab;
    public GameObject EatingTab;
    public GameObject SeedingTab;

    public Button Back;
    public Button OverviewButton;
    public Button EatingButton;
    public Button SeedingButton;

    
    protected override void Awake()
    {
        base.Awake();

        EnableBackKey = true;
        
        Back.onClick.AddListener(Back_Click);
        OverviewButton.onClick.AddListener(Overview_Click);
        EatingButton.onClick.AddListener(Eating_Click);
        SeedingButton.onClick.AddListener(Seeding_Click);
        // Starts on the Overview tab whatever state the tab objects had in the scene.
        Overview_Click();
        
        PageTransition.Add(TransitionType.Fade, transform, true, true);
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    protected override void OnBack()
    {
        TransitionToDialog<PausePage>(true);
    }

    public void Back_Click()
    {
        OnBack();
    }

    public void Overview_Click()
    {
        OverviewTab.SetActive(true);
        EatingTab.SetActive(false);
        SeedingTab.SetActive(false);
    }

    public void Eating_Click()
    {
        OverviewTab.SetActive(false);
        EatingTab.SetActive(true);
        SeedingTab.SetActive(false);
    }

    public void Seeding_Click()
    {
        OverviewTab.SetActive(false);
        EatingTab.SetActive(false);
        SeedingTab.SetActive(true);
    }
}
