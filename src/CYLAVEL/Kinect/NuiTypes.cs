/*
 * Managed mirrors of Kinect NUI types used for interop: result codes, flag sets, tracking states
 * and resolutions, plus sequential structs. The structs' field order and fixed array sizes set the
 * memory layout used when they are marshaled, so reordering fields or changing a SizeConst changes
 * what is read.
 */
using System;
using System.Runtime.InteropServices;

//-----------------------------------------------------------------------------

namespace CYLAVEL.Kinect
{
  /// <summary>
  /// NoError is 0, and the rest count up from 1 in the order declared.
  /// </summary>
  public enum Result
  {
    NoError,
    UnspecifiedError,
    NotInitialized,
    InvalidArg,
    OutOfMemory,
    NullPointer
  }

  /// <summary>
  /// The NUI_INITIALIZE_FLAG_* values passed to NuiInitialize.
  /// </summary>
  [Flags]
  public enum NuiInitializeFlags : uint
  {
    /// <summary>
    /// Flag values are distinct bits and can be combined with |.
    /// </summary>
    UsesDepthAndPlayerIndex = 0x00000001,
    UsesColor = 0x00000002,
    UsesSkeleton = 0x00000008,
    UsesDepth = 0x00000020
  }

  /// <summary>
  /// The NUI_SKELETON_TRACKING_FLAG_* values passed to NuiSkeletonTrackingEnable.
  /// </summary>
  [Flags]
  public enum NuiTrackingFlags : uint
  {
    SuppressNoFrameData = 0x00000001,
    TitleSetsTrackedSkeletons = 0x00000002,
    EnableSeatedSupport = 0x00000004,
    EnableInNearRange = 0x00000008
  }

  public enum NuiSkeletonTrackingState
  {
    NotTracked = 0,
    PositionOnly,
    Tracked
  }

  public enum NuiSkeletonPositionTrackingState
  {
    NotTracked = 0,
    Inferred,
    Tracked
  }

  public enum NuiImageResolution
  {
    /// <summary>
    /// Each name gives its width and height; resolutionInvalid is -1.
    /// </summary>
    resolutionInvalid = -1,
    resolution80x60 = 0,
    resolution320x240 = 1,
    resolution640x480 = 2,
    resolution1280x960 = 3
  }

  /// <summary>
  /// Declared here so that it shadows UnityEngine.Vector4 in this namespace.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct Vector4
  {
    /// <summary>
    /// Four floats in X, Y, Z, W order, with nothing between them.
    /// </summary>
    public float X;
    public float Y;
    public float Z;
    public float W;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct NuiSkeletonData
  {
    public NuiSkeletonTrackingState eTrackingState;
    public uint dwTrackingID;
    public uint dwEnrollmentIndex;
    public uint dwUserIndex;
    public Vector4 Position;
    /// <summary>
    /// Exactly 20 joint positions per skeleton, paired by index with the tracking states below.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    public Vector4[] SkeletonPositions;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    public NuiSkeletonPositionTrackingState[] eSkeletonPositionTrackingState;
    public uint dwQualityFlags;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct NuiSkeletonFrame
  {
    /// <summary>
    /// A 64-bit timestamp, read as the struct's first field.
    /// </summary>
    public long liTimeStamp;
    public uint dwFrameNumber;
    public uint dwFlags;
    public Vector4 vFloorClipPlane;
    public Vector4 vNormalToGravity;
    /// <summary>
    /// Six skeleton slots per frame.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    public NuiSkeletonData[] SkeletonData;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct NuiTransformSmoothParameters
  {
    public float fSmoothing;
    public float fCorrection;
    public float fPrediction;
    public float fJitterRadius;
    public float fMaxDeviationRadius;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct NuiImageViewArea
  {
    public int eDigitalZoom;
    public int lCenterX;
    public int lCenterY;
  }
}
