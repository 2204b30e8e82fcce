/*
 * Judges jogging in place over fixed one-second windows. Each frame it measures how far each thigh
 * (hip to knee) tilts from vertical. A lift is recorded once either leg passes KneeBendAngle, and
 * a return once either leg is back under KneeStraightAngle after a lift. When the window ends it
 * reports success if both happened or Override is set, otherwise failure, and starts a new window.
 */
using UnityEngine;

public class ExerciseJogInPlace : Exercise
{
    public float KneeBendAngle = 20f;
    public float KneeStraightAngle = 14f;

    private float TimeCheck = 1f;
    private float BaseTime;
    private bool WentDown;
    private bool WentUp;

    void OnEnable()
    {
        Reset();
    }

    protected override void Reset()
    {
        base.Reset();

        WentDown = false;
        WentUp = false;
        BaseTime = Time.time;
    }

    protected override void Update()
    {
        base.Update();
        if (Player.Skeleton.LeftKnee != Vector3.zero && Player.Skeleton.RightKnee != Vector3.zero)
        {
            Vector3 left = Vector3.Normalize(Player.Skeleton.LeftKnee - Player.Skeleton.LeftHip);
            Vector3 right = Vector3.Normalize(Player.Skeleton.RightKnee - Player.Skeleton.RightHip);
            float leftDot = Mathf.Abs(Vector3.Dot(left, Vector3.up));
            float rightDot = Mathf.Abs(Vector3.Dot(right, Vector3.up));

            // Abs treats up and down alike, so a thigh hanging straight gives 0 degrees and one
            // raised to horizontal gives 90.
            leftDot = Mathf.Acos(leftDot) * Mathf.Rad2Deg;
            rightDot = Mathf.Acos(rightDot) * Mathf.Rad2Deg;

            if (leftDot >= KneeBendAngle || rightDot >= KneeBendAngle)
                WentDown = true;
            else if (leftDot <= KneeStraightAngle || rightDot <= KneeStraightAngle)
                if (WentDown == true)
                    WentUp = true;
        }

        if (Time.time - BaseTime >= TimeCheck)
        {
            if (Override || WentUp == true && WentDown == true)
                OnSuccess();
            else
                OnFail();

            Reset();
        }
    }

}
