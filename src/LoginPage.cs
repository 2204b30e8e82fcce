/*
 * Face-based login driven by the page's Animator. Animator state behaviours call WaitForFace,
 * WaitForRegistration and ConfirmationComplete as states are entered or left. The face coroutine
 * logs in a known user or creates one, then fires triggers that move the animator on. Hide stops
 * every coroutine and restores the sensor state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoginPage : TransitionPage {
    public Button SubmitRegistration;
    public InputField UserNameRegistration;
    public Text UserNameConfirmation;
    public float RecognitionDelay = 2f;

    public override void Show() {
        base.Show();

        UserNameRegistration.text = String.Empty;
    }

    public override void Hide() {
        base.Hide();
        Core.Instance.RealSense.FacePaused = true;
        Core.Instance.RealSense.EnableUserSearch = false;

        // Stopping by name affects only coroutines started by name, which is why WaitForFace and
        // WaitForRegistration start them with strings.
        StopCoroutine("Co_Login");
        StopCoroutine("Co_WaitForFace");
        StopCoroutine("Co_WaitForRegistration");
        SubmitRegistration.onClick.RemoveAllListeners();
        Core.Instance.PageSet.GetPage<FovWarningPage>().StayVisible = false;
    }

    public void WaitForFace() {
        // Stopping first keeps a single face wait running if the animator state is entered again.
        StopCoroutine("Co_WaitForFace");
        StartCoroutine("Co_WaitForFace");
    }

    private IEnumerator Co_WaitForFace() {

        Core.Instance.RealSense.ClearCurrentUserId();
        Core.Instance.RealSense.FacePaused = false;

        Core.Instance.PageSet.GetPage<FovWarningPage>().StayVisible = true;
        yield return new WaitForSeconds(1f);
        Debug.Log("Searching for face...");

        Core.Instance.RealSense.EnableUserSearch = true;

        // Wait for face
        float elapsedWaitTime = 0f;
        // Exits when a positive user id appears, or on Space while debugging. elapsedWaitTime
        // counts only uninterrupted detection. With RecognitionDelay 2, a face held for 2 seconds
        // sets RegisterUser on that frame and every frame after until the loop exits, while losing
        // the face resets the count to 0.
        while (true) {
            if (Core.Instance.EnableDebugging && Input.GetKeyDown(KeyCode.Space)) {
                break;
            }

            if (Core.Instance.RealSense.CurrentUserId > 0) {
                break;
            }

            if (Core.Instance.RealSense.FaceDetected) {
                elapsedWaitTime += Time.deltaTime;
                if (elapsedWaitTime >= RecognitionDelay) {
                    Core.Instance.RealSense.RegisterUser = true;
                }
            }
            else {
                elapsedWaitTime = 0f;
            }

            yield return null;
        }

        Core.Instance.RealSense.EnableUserSearch = false;
        Core.Instance.RealSense.FacePaused = true;
        Core.Instance.PageSet.GetPage<FovWarningPage>().StayVisible = false;

        // Do login
        var animator = GetComponent<Animator>();
        int userId = Core.Instance.RealSense.CurrentUserId;
        // A negative id becomes int.MaxValue before lookup, while 0 passes through unchanged.
        if (userId < 0) {
            userId = int.MaxValue;
        }
        // A known user gets their stored name shown and the ExistingUser trigger. An unknown id is
        // stored as "Unknown Player" with the NewUser trigger. FaceFound fires in both cases.
        if (Core.Instance.UserExists(userId)) {
            Core.Instance.SetActiveUser(userId);
            UserNameConfirmation.text = Core.Instance.UserName;
            animator.SetTrigger("ExistingUser");
        }
        else {
            Core.Instance.ConfigureUser(userId, "Unknown Player");
            Core.Instance.SetActiveUser(userId);
            animator.SetTrigger("NewUser");
        }

        animator.SetTrigger("FaceFound");
    }

    public void WaitForRegistration() {
        StopCoroutine("Co_WaitForRegistration");
        // Listeners are cleared before restarting so an earlier run's click counter is no longer
        // attached.
        SubmitRegistration.onClick.RemoveAllListeners();
        StartCoroutine("Co_WaitForRegistration");
    }

    private IEnumerator Co_WaitForRegistration() {
        Debug.Log("Waiting for registration...");

        int clickCount = 0;
        UnityEngine.Events.UnityAction clickListener = () => {
            clickCount++;
        };
        SubmitRegistration.onClick.AddListener(clickListener);
        String userName = null;
        // Needs at least one click and a non-empty name. The click count is never reset, so after
        // one click the loop ends as soon as the field is non-empty. The button is interactable
        // only while the last-read name is non-empty.
        while (clickCount == 0 || String.IsNullOrEmpty(userName)) {
            userName = UserNameRegistration.text;
            SubmitRegistration.interactable = !String.IsNullOrEmpty(userName);
            yield return null;
        }

        // The name is stored under the id that SetActiveUser made active in Co_WaitForFace.
        Core.Instance.ConfigureUser(Core.Instance.UserId, userName);

        UserNameConfirmation.text = Core.Instance.UserName;
        SubmitRegistration.onClick.RemoveAllListeners();

        Animator animator = GetComponent<Animator>();
        animator.SetTrigger("RegistrationComplete");
    }

    public void ConfirmationComplete() {
        Debug.Log("Confirmation complete...");
        TransitionToPop();
    }
}

/// <summary>
/// Leaving the confirmation state pops the login page.
/// </summary>
public class LoginPage_WaitForConfirmation : StateMachineBehaviour {

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        LoginPage page = Core.Instance.PageSet.GetPage<LoginPage>();
        page.ConfirmationComplete();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }
}

/// <summary>
/// Entering this state starts, or restarts, the face wait.
/// </summary>
public class LoginPage_WaitForFace : StateMachineBehaviour {

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        LoginPage page = Core.Instance.PageSet.GetPage<LoginPage>();
        page.WaitForFace();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }
}

/// <summary>
/// Entering this state starts, or restarts, the registration wait with a fresh click listener.
/// </summary>
public class LoginPage_WaitForRegistration : StateMachineBehaviour {

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        LoginPage loginPage = Core.Instance.PageSet.GetPage<LoginPage>();
        loginPage.WaitForRegistration();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }
}
