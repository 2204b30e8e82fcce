/*
 * Recognises a squat from how far both thighs tilt away from vertical. Both past KneeBendAngle
 * marks going down, and both back under KneeStraightAngle afterwards marks standing up. Success
 * fires once as soon as the player is down, guarded by EventSent. The flags reset only after
 * standing, so staying low doesn't repeat it. Override skips tracking and succeeds every frame it
 * is set.
 */
using UnityEngine;

public class ExerciseSquats : Exercise
{
    public float KneeBendAngle = 25f;
    public float KneeStraightAngle = 14f;

    private bool WentDown;
    private bool WentUp;
    private bool EventSent = false;

    void OnEnable()
    {
        Reset();
    }

    protected override void Reset()
    {
        base.Reset();

        WentDown = false;
        WentUp = false;
        EventSent = false;
    }

    protected override void Update()
    {
        base.Update();
        if (Player.Skeleton.LeftKnee != Vector3.zero && Player.Skeleton.RightKnee != Vector3.zero)
        {
            Vector3 left = Vector3.Normalize(Player.Skeleton.LeftKnee - Player.Skeleton.LeftHip);
            Vector3 right = Vector3.Normalize(Player.Skeleton.RightKnee - Player.Skeleton.RightHip);
            // Abs makes the angle 0 for a vertical thigh whichever way the hip-to-knee vector
            // points.
            float leftDot = Mathf.Abs(Vector3.Dot(left, Vector3.up));
            float rightDot = Mathf.Abs(Vector3.Dot(right, Vector3.up));

            leftDot = Mathf.Acos(leftDot) * Mathf.Rad2Deg;
            rightDot = Mathf.Acos(rightDot) * Mathf.Rad2Deg;

            if (leftDot >= KneeBendAngle && rightDot >= KneeBendAngle)
                WentDown = true;
            else if (leftDot <= KneeStraightAngle && rightDot <= KneeStraightAngle)
                if (WentDown == true)
                    WentUp = true;
        }

        if (Override)
        {
            OnSuccess();
            Reset();
        }
        else if (WentDown == true && EventSent == false)
        {
            EventSent = true;
            OnSuccess();
        }
        else if (WentDown == true && WentUp == true)
        {
            Reset();
        }
    }
}
