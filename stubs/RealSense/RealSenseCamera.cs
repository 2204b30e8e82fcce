// Stand-in for the RealSense camera itself: the simulated device that the host's commands and the tests set.
using System;

public static class RealSenseCamera
{
    public const float ColorFovX = 68.0f;
    public const float ColorFovY = 41.5f;
    public const float DepthFovX = 71.5f;
    public const float DepthFovY = 55.5f;

    public static bool Plugged { get; set; } = true;

    public static bool FaceInView { get; private set; }
    public static string FaceWho { get; private set; }
    // Millimetres.
    public static PXCMPoint3DF32 HeadCenter { get; private set; }
    public static float Pitch { get; set; }
    public static float Yaw { get; set; }
    public static float Roll { get; set; }
    // 0..100.
    public static int MouthOpen { get; set; }

    public static bool HandInView { get; private set; }
    // Metres.
    public static PXCMPoint3DF32 HandWorld { get; private set; }
    public static bool Fist { get; set; }

    public static void SetFace(string who, float x, float y, float z)
    {
        FaceInView = true;
        FaceWho = who ?? "";
        HeadCenter = new PXCMPoint3DF32 { x = x, y = y, z = z };
    }

    public static void ClearFace()
    {
        FaceInView = false;
        FaceWho = null;
        HeadCenter = new PXCMPoint3DF32();
    }

    public static void SetHand(float x, float y, float z)
    {
        HandInView = true;
        HandWorld = new PXCMPoint3DF32 { x = x, y = y, z = z };
    }

    public static void ClearHand()
    {
        HandInView = false;
        HandWorld = new PXCMPoint3DF32();
    }

    public static void Reset()
    {
        Plugged = true;
        ClearFace();
        Pitch = 0f;
        Yaw = 0f;
        Roll = 0f;
        MouthOpen = 0;
        ClearHand();
        Fist = false;
    }

    internal static RealSenseFrame Take()
    {
        return new RealSenseFrame
        {
            FaceInView = FaceInView,
            FaceWho = FaceWho,
            HeadCenter = HeadCenter,
            Pitch = Pitch,
            Yaw = Yaw,
            Roll = Roll,
            MouthOpen = Math.Clamp(MouthOpen, 0, 100),
            HandInView = HandInView,
            HandWorld = HandWorld,
            Fist = Fist,
        };
    }
}

// The camera's state as one frame saw it.
internal sealed class RealSenseFrame
{
    public bool FaceInView;
    public string FaceWho;
    public PXCMPoint3DF32 HeadCenter;
    public float Pitch;
    public float Yaw;
    public float Roll;
    public int MouthOpen;
    public bool HandInView;
    public PXCMPoint3DF32 HandWorld;
    public bool Fist;
}
