/*
 * Instructions screen whose Continue button pops the page. The Continue child is optional. The
 * Animator's "Open" and "Close" are queued only when the Animator exists and is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstructionsPage : TransitionPage {
    private Button m_Continue;

    protected override void Awake() {
        base.Awake();

        var continueTransform = transform.FindChild("Btns/Continue");
        if (continueTransform != null) {
            m_Continue = continueTransform.GetComponent<Button>();
            m_Continue.onClick.AddListener(Continue_Click);
        }

        var animator = GetComponent<Animator>();
        if (animator != null && animator.enabled) {
            PageTransition.Add(GetComponent<Animator>(), "Open", "Close");
        }
    }

    private void Continue_Click() {
        TransitionToPop();
    }
}
