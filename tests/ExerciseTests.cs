/*
 * Checks each exercise's counting by writing joint positions into a Player's skeletons, advancing
 * time between poses and counting the Success and Fail events it raises. Start builds the Player,
 * an ExerciseDisplay with two named child renderers, and the exercise, then wires the counters.
 * Pose writes one pose into both the local and the world skeleton before running the frame loop.
 * Helpers such as Legs, Jack, Arms and Trunk set the joints for a pose, with hips and shoulders
 * fixed so only the limbs move.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The seven exercises, fed skeleton poses frame by frame, and the display they drive.
/// </summary>
public class ExerciseTests : SceneTest
{
    Player m_Player;
    ExerciseDisplay m_Display;
    /// <summary>
    /// xUnit builds a new instance for each test, so the counters start at zero each time.
    /// </summary>
    int m_Successes;
    int m_Fails;

    T Start<T>() where T : Exercise
    {
        GameObject go = Make("Exercise");
        m_Player = go.AddComponent<Player>();
        m_Display = Make("Display").AddComponent<ExerciseDisplay>();
        // The display test reads these two children by name; they exist before Init runs.
        Make("UI_Exercise_Display", m_Display.transform).AddComponent<Renderer>();
        Make("UI_Exercise_Status", m_Display.transform).AddComponent<Renderer>();
        T exercise = go.AddComponent<T>();
        // Two frame materials for the display to show.
        exercise.MaterialSet = new MaterialSet { Frame1 = new Material(), Frame2 = new Material() };
        exercise.Init(m_Display, m_Player);
        exercise.Success += () => m_Successes++;
        exercise.Fail += () => m_Fails++;
        return exercise;
    }

    void Pose(float seconds, System.Action<Skeleton> pose)
    {
        // Both skeletons get the same pose, since an exercise may read either.
        pose(m_Player.Skeleton);
        pose(m_Player.WorldSkeleton);
        Run(seconds);
    }

    /// <summary>
    /// Hips at height 1, 0.2 apart; the knees are given in the same space.
    /// </summary>
    static void Legs(Skeleton s, Vector3 leftKnee, Vector3 rightKnee)
    {
        s.LeftHip = new Vector3(-0.1f, 1f, 0f);
        s.RightHip = new Vector3(0.1f, 1f, 0f);
        s.LeftKnee = leftKnee;
        s.RightKnee = rightKnee;
    }

    /// <summary>
    /// Knees straight below the hips: legs upright.
    /// </summary>
    static readonly Vector3 LeftKneeDown = new Vector3(-0.1f, 0.5f, 0f);
    static readonly Vector3 RightKneeDown = new Vector3(0.1f, 0.5f, 0f);
    // 51 degrees from vertical; the half bends are 20 and 11 degrees.
    static readonly Vector3 LeftKneeBent = new Vector3(-0.1f, 0.6f, 0.5f);
    static readonly Vector3 RightKneeBent = new Vector3(0.1f, 0.6f, 0.5f);
    static readonly Vector3 RightKneeHalf = new Vector3(0.1f, 0.5f, 0.182f);

    [Fact]
    public void JumpCountsARiseAndALandingButNotARiseAlone()
    {
        Start<ExerciseJump>();
        // Hips start at height 1.
        Pose(0.1f, s => s.Hips = new Vector3(0f, 1f, 0f));
        // A 6 cm rise alone does not count; the count comes on landing.
        Pose(0.1f, s => s.Hips = new Vector3(0f, 1.06f, 0f));
        Assert.Equal(0, m_Successes);

        Pose(0.1f, s => s.Hips = new Vector3(0f, 1f, 0f));
        Assert.Equal(1, m_Successes);

        // A 4 cm rise is too small to register as a jump.
        Pose(0.1f, s => s.Hips = new Vector3(0f, 1.04f, 0f));
        Pose(0.1f, s => s.Hips = new Vector3(0f, 1f, 0f));
        Assert.Equal(1, m_Successes);
    }

    [Fact]
    public void SquatCountsOnceABothKneesBendAndAgainAfterStandingUp()
    {
        Start<ExerciseSquats>();
        Pose(0.1f, s => Legs(s, LeftKneeDown, RightKneeDown));
        // Only one knee bent is not a squat.
        Pose(0.1f, s => Legs(s, LeftKneeDown, RightKneeBent));
        // Both knees half bent, below the squat angle, so still no count.
        Pose(0.1f, s => Legs(s, new Vector3(-0.1f, 0.5f, 0.182f), RightKneeHalf));
        Assert.Equal(0, m_Successes);

        // Both knees at 51 degrees for 0.2 s count one squat; standing and bending again counts a
        // second.
        Pose(0.2f, s => Legs(s, LeftKneeBent, RightKneeBent));
        Assert.Equal(1, m_Successes);

        Pose(0.1f, s => Legs(s, LeftKneeDown, RightKneeDown));
        Pose(0.1f, s => Legs(s, LeftKneeBent, RightKneeBent));
        Assert.Equal(2, m_Successes);
    }

    [Fact]
    public void JogInPlacePassesASecondWithAKneeRaisedAndLoweredAndFailsOneWithoutTheLowering()
    {
        Start<ExerciseJogInPlace>();
        // Knee up for 0.3 s, then down for 0.8 s: the raise and the lowering both fall within the
        // checked span.
        Pose(0.3f, s => Legs(s, LeftKneeDown, RightKneeBent));
        Pose(0.8f, s => Legs(s, LeftKneeDown, RightKneeDown));
        Assert.Equal(1, m_Successes);
        Assert.Equal(0, m_Fails);

        // A whole second with the knee held up and never lowered counts as a fail.
        Pose(1f, s => Legs(s, LeftKneeDown, RightKneeBent));
        Assert.Equal(1, m_Successes);
        Assert.Equal(1, m_Fails);
    }

    static void Jack(Skeleton s, bool legsOut, float armsY)
    {
        s.LeftHip = new Vector3(-0.1f, 1f, 0f);
        s.RightHip = new Vector3(0.1f, 1f, 0f);
        // Legs out puts each ankle 0.5 further out and 0.13 up, a wide stance.
        s.LeftAnkle = legsOut ? new Vector3(-0.6f, 0.13f, 0f) : new Vector3(-0.1f, 0f, 0f);
        s.RightAnkle = legsOut ? new Vector3(0.6f, 0.13f, 0f) : new Vector3(0.1f, 0f, 0f);
        s.LeftShoulder = new Vector3(-0.2f, 1.5f, 0f);
        s.RightShoulder = new Vector3(0.2f, 1.5f, 0f);
        // armsY moves the elbows by armsY and the wrists by twice that, so 0.3 is arms up and −0.3
        // arms down.
        s.LeftElbow = new Vector3(-0.5f, 1.5f + armsY, 0f);
        s.RightElbow = new Vector3(0.5f, 1.5f + armsY, 0f);
        s.LeftWrist = new Vector3(-0.7f, 1.5f + 2f * armsY, 0f);
        s.RightWrist = new Vector3(0.7f, 1.5f + 2f * armsY, 0f);
    }

    [Fact]
    public void JumpingJackCountsLegsOutWithArmsUpButNotLegsAlone()
    {
        Start<ExerciseJumpingJacks>();
        Pose(0.1f, s => Jack(s, false, -0.3f));
        // Legs out with the arms down does not count.
        Pose(0.1f, s => Jack(s, true, -0.3f));
        Assert.Equal(0, m_Successes);

        Pose(0.1f, s => Jack(s, true, 0.3f));
        Assert.Equal(1, m_Successes);

        Pose(0.1f, s => Jack(s, false, -0.3f));
        Pose(0.1f, s => Jack(s, true, 0.3f));
        Assert.Equal(2, m_Successes);
    }

    static void Arms(Skeleton s, float handY, float handZ)
    {
        s.LeftShoulder = new Vector3(-0.2f, 1.5f, 0f);
        s.RightShoulder = new Vector3(0.2f, 1.5f, 0f);
        s.LeftElbow = new Vector3(-0.5f, 1.5f, 0f);
        s.RightElbow = new Vector3(0.5f, 1.5f, 0f);
        // Hands beyond the elbows at the sides; handY and handZ move them.
        s.LeftHand = new Vector3(-0.8f, handY, handZ);
        s.RightHand = new Vector3(0.8f, handY, handZ);
    }

    [Fact]
    public void ArmCirclesPassASecondOfCirclingWithArmsOutButNotWithArmsDown()
    {
        ExerciseArmCircles exercise = Start<ExerciseArmCircles>();
        // Set to 2 for this test, so the short moves of 31 frames can reach it.
        exercise.MetersRequired = 2f;
        // 31 frames of 1/30 s pass just over one second, with the hands jumping 0.1 in y and z
        // between frames, about 0.14 per hand per frame.
        for (int i = 0; i < 31; i++)
        {
            // The lambda runs inside Pose before i changes, so each frame sees its own i.
            Pose(1f / 30f, s => Arms(s, 1.5f + (i % 2) * 0.1f, (i % 2) * 0.1f));
        }
        Assert.Equal(1, m_Successes);

        for (int i = 0; i < 31; i++)
        {
            Pose(1f / 30f, s =>
            {
                // Hands at 0.8 with the elbows below the shoulders: arms down, which is expected
                // to fail even though the hands still move.
                Arms(s, 0.8f + (i % 2) * 0.1f, 0f);
                s.LeftElbow = new Vector3(-0.2f, 1.2f, 0f);
                s.RightElbow = new Vector3(0.2f, 1.2f, 0f);
            });
        }
        Assert.Equal(1, m_Successes);
        Assert.Equal(1, m_Fails);
    }

    [Fact]
    public void DancePassesASecondOfMovingLimbsButNotOfStandingStill()
    {
        ExerciseDance exercise = Start<ExerciseDance>();
        exercise.MetersRequired = 2f;
        for (int i = 0; i < 31; i++)
        {
            // step alternates 0 and 0.1, moving the left hand, right hand and left foot each
            // frame.
            float step = (i % 2) * 0.1f;
            Pose(1f / 30f, s =>
            {
                s.LeftHand = new Vector3(-0.8f, 1.5f + step, 0f);
                s.RightHand = new Vector3(0.8f, 1.5f, step);
                s.LeftFoot = new Vector3(-0.2f, step, 0f);
                s.RightFoot = new Vector3(0.2f, 0f, 0f);
            });
        }
        Assert.Equal(1, m_Successes);

        // 1.1 s in one unchanging pose gives a fail and no success.
        Pose(1.1f, s => s.LeftHand = new Vector3(-0.8f, 1.5f, 0f));
        Assert.Equal(1, m_Successes);
        Assert.Equal(1, m_Fails);
    }

    static void Trunk(Skeleton s, float degrees)
    {
        // The spine point sits 0.5 from the hips, tilted forward by the given degrees from
        // vertical; 0 is upright.
        float r = degrees * Mathf.Deg2Rad;
        s.Hips = new Vector3(0f, 1f, 0f);
        s.Spine = new Vector3(0f, 1f + 0.5f * (float)System.Math.Cos(r), 0.5f * (float)System.Math.Sin(r));
        s.LeftWrist = new Vector3(-0.3f, 1f, 0f);
        s.RightWrist = new Vector3(0.3f, 1f, 0f);
    }

    [Fact]
    public void ToeTouchCountsABendFromUprightAndTheSpaceOverrideOnlyOnce()
    {
        Start<ExerciseToeTouches>();
        Pose(0.1f, s => Trunk(s, 0f));
        // 60 degrees is not yet a toe touch.
        Pose(0.1f, s => Trunk(s, 60f));
        Assert.Equal(0, m_Successes);

        Pose(0.1f, s => Trunk(s, 85f));
        Assert.Equal(1, m_Successes);

        // Space forces a count while the pose is held, and over half a second it adds exactly one.
        EngineLoop.PressKeys(KeyCode.Space);
        Pose(0.5f, s => Trunk(s, 85f));
        Assert.Equal(2, m_Successes);
    }

    [Fact]
    public void DisplayShowsTheExerciseFramesAndFadesGoodInAndOut()
    {
        Start<ExerciseSquats>();
        // The two renderers made in Start.
        Renderer frame = m_Display.transform.FindChild("UI_Exercise_Display").GetComponent<Renderer>();
        Renderer status = m_Display.transform.FindChild("UI_Exercise_Status").GetComponent<Renderer>();
        Material first = frame.material;

        m_Display.Show(false);
        Assert.False(m_Display.gameObject.activeSelf);
        m_Display.Show(true);
        Assert.True(m_Display.gameObject.activeSelf);

        // After 1.2 s the frame material has been swapped.
        Run(1.2f);
        Assert.NotSame(first, frame.material);

        // Good fades the status in to full alpha by 0.5 s, then back out to 0 by 2 s.
        m_Display.ShowGood();
        Run(0.5f);
        Assert.Equal(1f, status.material.color.a);
        Run(1.5f);
        Assert.Equal(0f, status.material.color.a);
    }
}
