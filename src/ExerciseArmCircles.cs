/*
 * Checks arm circles in 1-second windows. While all six arm joints are tracked and every arm bone
 * stays within half of MaxCircleArcDegrees of the shoulder line, each frame adds the distance each
 * hand moved since the last qualifying frame. At the end of a window, either hand reaching
 * MetersRequired, or Override, raises Success; otherwise Fail is raised. The totals then reset.
 */
using UnityEngine;

public class ExerciseArmCircles : Exercise
{
    public float MetersRequired = 10;
    public float MaxCircleArcDegrees = 120;
    float BaseTime;
    float TimeCheck = 1; // 1 second
    float LeftHand;
    float RightHand;
    Vector3 StartLeft;
    Vector3 StartRight;
    /// <summary>
    /// Only OnEnable resets this, so tracking positions carry across windows and just the distance
    /// totals restart.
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
        BaseTime = Time.time;
    }

    static bool ExceedsArc(Vector3 direction, Vector3 axis, float halfArcDegrees)
    {
        // Taking the absolute value folds the angle into 0–90 degrees, so a bone pointing either
        // way along the axis counts as aligned. For example, a dot of 0.5 gives 60 degrees, which
        // does not exceed a half-arc of 60.
        float cosHand = Mathf.Abs(Vector3.Dot(direction, axis));
        return (Mathf.Acos(cosHand) * Mathf.Rad2Deg) > halfArcDegrees;
    }

    protected override void Update()
    {
        base.Update();

        // A zero vector is treated as an untracked joint, and the whole frame is skipped.
        if (Player.Skeleton.LeftHand != Vector3.zero
            && Player.Skeleton.RightHand != Vector3.zero
            && Player.Skeleton.LeftElbow != Vector3.zero
            && Player.Skeleton.RightElbow != Vector3.zero
            && Player.Skeleton.LeftShoulder != Vector3.zero
            && Player.Skeleton.RightShoulder != Vector3.zero)
        {
            // The shoulder-to-shoulder direction; every arm bone is
            // compared against it.
            Vector3 shoulderAxis = Vector3.Normalize(Player.Skeleton.LeftShoulder - Player.Skeleton.RightShoulder);
            float halfArcDegrees = MaxCircleArcDegrees / 2.0f;

            Vector3 leftElbowToHand = Vector3.Normalize(Player.Skeleton.LeftElbow - Player.Skeleton.LeftHand);
            Vector3 leftShoulderToElbow = Vector3.Normalize(Player.Skeleton.LeftShoulder - Player.Skeleton.LeftElbow);
            Vector3 rightElbowToHand = Vector3.Normalize(Player.Skeleton.RightElbow - Player.Skeleton.RightHand);
            Vector3 rightShoulderToElbow = Vector3.Normalize(Player.Skeleton.RightShoulder - Player.Skeleton.RightElbow);

            if (!ExceedsArc(leftElbowToHand, shoulderAxis, halfArcDegrees)
                && !ExceedsArc(leftShoulderToElbow, shoulderAxis, halfArcDegrees)
                && !ExceedsArc(rightElbowToHand, shoulderAxis, halfArcDegrees)
                && !ExceedsArc(rightShoulderToElbow, shoulderAxis, halfArcDegrees))
            {
                if (FirstPass)
                {
                    FirstPass = false;
                    StartLeft = Player.Skeleton.LeftHand;
                    StartRight = Player.Skeleton.RightHand;
                }

                // StartLeft and StartRight are only updated on qualifying frames, so after arms
                // leave the arc the next qualifying frame adds the whole jump from the last
                // qualifying position.
                LeftHand += Vector3.Magnitude(Player.Skeleton.LeftHand - StartLeft);
                RightHand += Vector3.Magnitude(Player.Skeleton.RightHand - StartRight);

                StartLeft = Player.Skeleton.LeftHand;
                StartRight = Player.Skeleton.RightHand;

                Debug.Log(LeftHand + ", " + RightHand);
            }
        }

        // Each window ends with exactly one Success or Fail. Reset then clears Override, so a
        // Space press covers only the current window.
        if (Time.time - BaseTime >= TimeCheck)
        {
            if (Override || (LeftHand >= MetersRequired || RightHand >= MetersRequired))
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
