/*
 * Detects a toe touch from the angle between the hips-to-spine direction and world up. Leaning
 * less than StraightAngle arms the move, and later passing BendAngle completes it. Success fires
 * and the flags reset once both have happened, or on any frame Override is set.
 */
using UnityEngine;

public class ExerciseToeTouches : Exercise
{
    public float BendAngle = 77f;
    public float StraightAngle = 74f;

    private bool HandsWereAboveKnees;
    private bool HandsTouchedFeet;

    void OnEnable()
    {
        Reset();
    }

    protected override void Reset()
    {
        base.Reset();

        HandsWereAboveKnees = false;
        HandsTouchedFeet = false;
    }

    protected override void Update()
    {
        base.Update();

        if (Player.Skeleton.Spine != Vector3.zero && Player.Skeleton.RightWrist != Vector3.zero && Player.Skeleton.LeftWrist != Vector3.zero)
        {
            Vector3 upperBackToLowerBack = Vector3.Normalize(Player.Skeleton.Spine - Player.Skeleton.Hips);

            float upperBackToLowerBackDot = Vector3.Dot(upperBackToLowerBack, Vector3.up);
            // An upright back gives 0 degrees and a back bent level with the floor gives 90.
            upperBackToLowerBackDot = Mathf.Acos(upperBackToLowerBackDot) * Mathf.Rad2Deg;

            Debug.Log(upperBackToLowerBackDot);
            if (upperBackToLowerBackDot < StraightAngle)
            {
                HandsWereAboveKnees = true;
            }

            if (upperBackToLowerBackDot > BendAngle && HandsWereAboveKnees == true)
            {
                HandsTouchedFeet = true;
            }
        }

        if (Override || (HandsWereAboveKnees == true && HandsTouchedFeet == true))
        {
            OnSuccess();
            Reset();
        }
    }
}
