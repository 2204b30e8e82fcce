/*
 * Tracks a jumping jack as two cycles read from the skeleton: legs spreading and closing, and arms
 * raising and lowering against the shoulder line. Success is reported once per cycle, as soon as
 * the legs are out and an arm is up. The flags clear only after the legs have come back in and the
 * arms back down. Override reports success and resets on every frame it is set.
 */
using UnityEngine;

public class ExerciseJumpingJacks : Exercise
{
    public float LegsOutAngle = 25f;
    public float LegsInAngle = 10f;
    public float MaxElbowBendAngle = 45f;
    public float ArmToShoulderAngle = 45f;

    private bool LegsWentOut;
    private bool LegsWentIn;
    private bool ArmsWentUp;
    private bool ArmsWentDown;
    private bool EventSent = false;

    void OnEnable()
    {
        Reset();
    }

    protected override void Reset()
    {
        base.Reset();

        LegsWentOut = false;
        LegsWentIn = false;
        ArmsWentUp = false;
        ArmsWentDown = false;
        EventSent = false;
    }

    protected override void Update()
    {
        base.Update();
        if (Player.Skeleton.LeftAnkle != Vector3.zero && Player.Skeleton.RightAnkle != Vector3.zero && Player.Skeleton.LeftHip != Vector3.zero && Player.Skeleton.RightHip != Vector3.zero)
        {
            Vector3 leftAnkle = Vector3.Normalize(Player.Skeleton.LeftAnkle - Player.Skeleton.LeftHip);
            Vector3 rightAnkle = Vector3.Normalize(Player.Skeleton.RightAnkle - Player.Skeleton.RightHip);
            Vector3 rightHip = Vector3.Normalize(Player.Skeleton.RightHip - Player.Skeleton.LeftHip);
            // Each ankle direction is projected onto the outward hip axis (the left leg onto the
            // leftward direction), so a leg spread sideways gives a positive value and a leg
            // hanging straight gives about zero.
            float leftDot = Vector3.Dot(leftAnkle, -rightHip);
            float rightDot = Vector3.Dot(rightAnkle, rightHip);

            // Clamping turns inward-pointing legs into zero. After 1 - x and Acos, a straight leg
            // gives 0 degrees and a fully sideways leg gives 90; an outward value of 0.1 gives
            // Acos(0.9) ≈ 26 degrees, just past the default 25.
            leftDot = Mathf.Clamp01(leftDot);
            rightDot = Mathf.Clamp01(rightDot);


            leftDot = 1f - leftDot;
            rightDot = 1f - rightDot;

            leftDot = Mathf.Acos(leftDot) * Mathf.Rad2Deg;
            rightDot = Mathf.Acos(rightDot) * Mathf.Rad2Deg;

            // Both legs must pass the thresholds together, unlike the arms below, where either arm
            // is enough.
            if (leftDot >= LegsOutAngle && rightDot >= LegsOutAngle)
            {
                LegsWentOut = true;
            }
            else if (leftDot <= LegsInAngle && rightDot <= LegsInAngle)
                if (LegsWentOut == true)
                    LegsWentIn = true;
        }
        if (Player.Skeleton.LeftWrist != Vector3.zero && Player.Skeleton.RightWrist != Vector3.zero && Player.Skeleton.LeftElbow != Vector3.zero && Player.Skeleton.RightElbow != Vector3.zero && Player.Skeleton.RightShoulder != Vector3.zero && Player.Skeleton.LeftShoulder != Vector3.zero)
        {
            Vector3 shoulder = Vector3.Normalize(Player.Skeleton.RightShoulder - Player.Skeleton.LeftShoulder);
            Vector3 left = Vector3.Normalize(Player.Skeleton.LeftElbow - Player.Skeleton.LeftShoulder);
            Vector3 right = Vector3.Normalize(Player.Skeleton.RightElbow - Player.Skeleton.RightShoulder);
            // The upper arms are projected onto the outward shoulder axis. After 1 - x and Acos,
            // an arm hanging along the body gives about 0 degrees and one held straight out
            // sideways gives 90.
            float leftDot = Vector3.Dot(left, -shoulder);
            float rightDot = Vector3.Dot(right, shoulder);

            leftDot = 1f - leftDot;
            rightDot = 1f - rightDot;

            leftDot = Mathf.Acos(leftDot) * Mathf.Rad2Deg;
            rightDot = Mathf.Acos(rightDot) * Mathf.Rad2Deg;

            // The vertical component tells which side of the shoulder line the elbow is on:
            // positive counts as raised, negative as lowered, and ArmToShoulderAngle must also be
            // passed.
            float leftToShoulderDot = Vector3.Dot(left, Vector3.up);
            float rightToShoulderDot = Vector3.Dot(right, Vector3.up);

            if ((leftDot >= ArmToShoulderAngle && leftToShoulderDot > 0f) || (rightDot >= ArmToShoulderAngle && rightToShoulderDot > 0f))
            {
                ArmsWentUp = true;
            }
            else if ((leftDot >= ArmToShoulderAngle && leftToShoulderDot < 0) || (rightDot >= ArmToShoulderAngle && rightToShoulderDot < 0f))
                if (ArmsWentUp == true)
                    ArmsWentDown = true;
        }
        if (Override)
        {
            OnSuccess();
            Reset();
        }
        else if (LegsWentOut == true && ArmsWentUp == true && EventSent == false)
        {
            EventSent = true;
            OnSuccess();
        }
        else if (LegsWentOut == true && LegsWentIn == true && ArmsWentUp == true && ArmsWentDown == true)
            Reset();
    }
}
