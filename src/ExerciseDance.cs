/*
 * Checks dancing in 1-second windows by summing how far both hands and both feet move between
 * frames while all four are tracked. If the sum is greater than MetersRequired, or Override is
 * set, Success is raised; otherwise Fail is raised. The totals then reset.
 */
using UnityEngine;

public class ExerciseDance : Exercise
{
    public float MetersRequired = 40;
    float BaseTime;
    float TimeCheck = 1; // 1 second
    float LeftHand;
    float RightHand;
    float LeftFoot;
    float RightFoot;
    Vector3 StartLeftHand;
    Vector3 StartRightHand;
    Vector3 StartLeftFoot;
    Vector3 StartRightFoot;
    /// <summary>
    /// Cleared only in OnEnable, so the last known limb positions carry over between windows.
    /// </summary>
    bool FirstPass = true;

    void OnEnable()
    {
        FirstPass = true;
        Reset();
    }

    protected override void Reset()
    {
        base.Reset();

        LeftHand = 0f;
        RightHand = 0f;
        LeftFoot = 0f;
        RightFoot = 0f;
        BaseTime = Time.time;
    }

    protected override void Update()
    {
        base.Update();

        // Any zero limb position skips the frame; positions are not updated, so the next tracked
        // frame adds the jump since the last tracked one.
        if (Player.Skeleton.LeftHand != Vector3.zero && Player.Skeleton.RightHand != Vector3.zero && Player.Skeleton.LeftFoot != Vector3.zero && Player.Skeleton.RightFoot != Vector3.zero)
        {
            if (FirstPass)
            {
                FirstPass = false;
                StartLeftHand = Player.Skeleton.LeftHand;
                StartRightHand = Player.Skeleton.RightHand;
                StartLeftFoot = Player.Skeleton.LeftFoot;
                StartRightFoot = Player.Skeleton.RightFoot;
            }

            LeftHand += Vector3.Magnitude(Player.Skeleton.LeftHand - StartLeftHand);
            RightHand += Vector3.Magnitude(Player.Skeleton.RightHand - StartRightHand);
            LeftFoot += Vector3.Magnitude(Player.Skeleton.LeftFoot - StartLeftFoot);
            RightFoot += Vector3.Magnitude(Player.Skeleton.RightFoot - StartRightFoot);

            StartLeftHand = Player.Skeleton.LeftHand;
            StartRightHand = Player.Skeleton.RightHand;
            StartLeftFoot = Player.Skeleton.LeftFoot;
            StartRightFoot = Player.Skeleton.RightFoot;

            Debug.Log(LeftHand + ", " + RightHand + ", " + LeftFoot + ", " + RightFoot);
        }

        if (Time.time - BaseTime >= TimeCheck)
        {
            // The comparison is strict: for example, hands 12 each and feet 8 each total exactly
            // 40, which fails with the default threshold.
            if (Override || (LeftHand + RightHand + LeftFoot + RightFoot > MetersRequired))
            {
                OnSuccess();
            }
            else
            {
                OnFail();
            }

            Reset();
        }
    }
}
