/*
 * Exercises the CYLAVELKinect calls with no one in view. After Init, skeleton frames arrive with
 * consecutive numbers and untracked slots, and smoothing and depth-to-colour mapping succeed.
 * Without Init, or with bad arguments, the calls return Result codes that the tests compare. Tests
 * that call Init put Uninit in finally, so it runs even after a failed assertion or a rejected
 * Init.
 */
using CYLAVEL.Kinect;
using Xunit;

/// <summary>
/// CYLAVELKinect over the Kinect10 stand-in, a sensor with nobody in front of it.
/// </summary>
public class KinectTests
{
    [Fact]
    public void TracksEmptySkeletonFramesAndMapsDepthToColour()
    {
        Assert.Equal(Result.NoError, CYLAVELKinect.Init(NuiTrackingFlags.EnableSeatedSupport));
        try
        {
            NuiSkeletonFrame first;
            NuiSkeletonFrame second;
            Assert.Equal(Result.NoError, CYLAVELKinect.NuiSkeletonGetNextFrame(0, out first));
            Assert.Equal(Result.NoError, CYLAVELKinect.NuiSkeletonGetNextFrame(0, out second));
            // Two reads in a row must give frame numbers one apart, each frame with six skeleton
            // slots and none of them tracked.
            Assert.Equal(first.dwFrameNumber + 1, second.dwFrameNumber);
            Assert.Equal(6, second.SkeletonData.Length);
            Assert.All(second.SkeletonData, s => Assert.Equal(NuiSkeletonTrackingState.NotTracked, s.eTrackingState));

            var smoothing = new NuiTransformSmoothParameters { fSmoothing = 0.5f, fCorrection = 0.5f, fPrediction = 0.5f, fJitterRadius = 0.05f, fMaxDeviationRadius = 0.04f };
            Assert.Equal(Result.NoError, CYLAVELKinect.NuiTransformSmooth(ref second, smoothing));

            int x, y;
            // Depth pixel (160, 120) at depth 16000 is expected at colour pixel (320, 240), twice
            // each coordinate at 640x480.
            Assert.Equal(Result.NoError, CYLAVELKinect.NuiImageGetColorPixelCoordinatesFromDepthPixel(NuiImageResolution.resolution640x480, new NuiImageViewArea(), 160, 120, 16000, out x, out y));
            Assert.Equal(320, x);
            Assert.Equal(240, y);
        }
        finally
        {
            CYLAVELKinect.Uninit();
        }
    }

    [Fact]
    public void MapsNativeFailuresToResults()
    {
        NuiSkeletonFrame frame;
        // Called before Init, the frame read is expected to fail with InvalidArg; that frame is
        // then handed on to NuiTransformSmooth.
        Assert.Equal(Result.InvalidArg, CYLAVELKinect.NuiSkeletonGetNextFrame(0, out frame));

        // Init is expected to reject flag value 0x10, yet Uninit still runs in finally.
        Assert.Equal(Result.InvalidArg, CYLAVELKinect.Init((NuiTrackingFlags)0x10));
        try
        {
            var smoothing = new NuiTransformSmoothParameters { fSmoothing = 1.5f };
            Assert.Equal(Result.UnspecifiedError, CYLAVELKinect.NuiTransformSmooth(ref frame, smoothing));

            int x, y;
            // Depth pixel x = 320 and an invalid resolution are each expected to give InvalidArg.
            Assert.Equal(Result.InvalidArg, CYLAVELKinect.NuiImageGetColorPixelCoordinatesFromDepthPixel(NuiImageResolution.resolution640x480, new NuiImageViewArea(), 320, 0, 0, out x, out y));
            Assert.Equal(Result.InvalidArg, CYLAVELKinect.NuiImageGetColorPixelCoordinatesFromDepthPixel(NuiImageResolution.resolutionInvalid, new NuiImageViewArea(), 0, 0, 0, out x, out y));
        }
        finally
        {
            CYLAVELKinect.Uninit();
        }
    }

    [Fact]
    public void ProjectsSkeletonPointsIntoTheDepthImage()
    {
        int x, y;
        ushort depth;

        // The centre point at Z = 2 projects to (160, 120) with depth 16000. Moving to X = 0.5, Y
        // = 0.25 shifts x right by 71 and y up by 36, so positive Y runs up the image. Z = 0 gives
        // all zeros.
        CYLAVELKinect.NuiTransformSkeletonToDepthImage(new Vector4 { X = 0f, Y = 0f, Z = 2f }, out x, out y, out depth);
        Assert.Equal((160, 120, 16000), (x, y, (int)depth));

        CYLAVELKinect.NuiTransformSkeletonToDepthImage(new Vector4 { X = 0.5f, Y = 0.25f, Z = 2f }, out x, out y, out depth);
        Assert.Equal((231, 84), (x, y));

        CYLAVELKinect.NuiTransformSkeletonToDepthImage(new Vector4 { X = 1f, Y = 1f, Z = 0f }, out x, out y, out depth);
        Assert.Equal((0, 0, 0), (x, y, (int)depth));
    }
}
