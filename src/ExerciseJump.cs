/*
 * Detects a jump from the world-space hip height. The first valid reading after enabling becomes
 * the standing baseline. A rise of more than CentimetersUp above it marks the jump, and dropping
 * back within half that distance completes it. Reset clears only the jump flags, so the baseline
 * is kept until the component is enabled again.
 */
using UnityEngine;

public class ExerciseJump : Exercise
{
    public float CentimetersUp = 5f;

    private bool WentDown;
    private bool WentUp;

    private bool FirstPass = true;
    private float StartHips;

    void OnEnable()
    {
        FirstPass = true;
        Reset();
    }

    protected override void Reset()
    {
        base.Reset();

        WentDown = false;
        WentUp = false;
    }

    protected override void Update()
    {
        base.Update();
        if (Player.WorldSkeleton.Hips != Vector3.zero)
        {
            // With the default of 5, the jump counts above baseline + 0.05 and the landing at or
            // below baseline + 0.025.
            float difference = CentimetersUp / 100f;
            if (FirstPass == true)
            {
                FirstPass = false;
                StartHips = Vector3.Dot(Player.WorldSkeleton.Hips, Vector3.up);
            }

            float hipsHeight = Vector3.Dot(Player.WorldSkeleton.Hips, Vector3.up);

            if (hipsHeight > StartHips + difference)
                WentUp = true;

            if (hipsHeight <= StartHips + (difference / 2))
                if (WentUp)
                    WentDown = true;

            Debug.Log(hipsHeight + " <> " + StartHips + (difference));
        }
        if (Override || WentUp && WentDown)
        {
            OnSuccess();
            Reset();
        }
    }
}
