/*
 * Fading page whose Exit button starts a pop transition; its Hide override runs the base hide and
 * then quits the application, so any hide of this page ends the program.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

public class RealsenseMissingPage : TransitionPage
{
    public Button Exit;

    protected override void Awake()
    {
        base.Awake();

        Exit.onClick.AddListener(Exit_Click);

        PageTransition.Add(TransitionType.Fade, transform, true, true);
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();

        Application.Quit();
    }

    public void Exit_Click()
    {
        TransitionToPop();
    }
}
