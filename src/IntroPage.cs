using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Page that displays in a story fashion anther page when the page is shown
/// </summary>
public class IntroPage : TransitionPage
{
	protected override void Awake()
	{
		base.Awake();

        // A child named "Continue" with a Button is required; FindChild returns null without it
        // and the next call throws.
        Button btn = transform.FindChild("Continue").GetComponent<Button>();
        btn.onClick.AddListener(this.Continue_Click);

        PageTransition.Add(TransitionType.RightToLeft, transform, true, true);
    }

    public void SetMessage(string message) {
        Text messageText = transform.FindChild("Background/Text").GetComponent<Text>();
        // Turns a literal backslash-n typed in the editor into a real line break.
        messageText.text = message.Replace("\\n", '\n'.ToString()); // Hack to support new line in the text in the editor
    }

    public void Continue_Click() {
        TransitionToPop();
    }
}
