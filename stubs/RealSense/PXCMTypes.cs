// Stand-in for the Intel RealSense SDK's status codes and point types.
using UnityEngine;

// No error is zero; errors are below zero and warnings above.
public enum pxcmStatus
{
    PXCM_STATUS_NO_ERROR = 0,
    PXCM_STATUS_ITEM_UNAVAILABLE = -3,
}

public static class PXCMTypeExtension
{
    public static bool IsSuccessful(this pxcmStatus status)
    {
        return status >= pxcmStatus.PXCM_STATUS_NO_ERROR;
    }
}

public struct PXCMPointF32
{
    public float x;
    public float y;
}

public struct PXCMPoint3DF32
{
    public float x;
    public float y;
    public float z;

    public static implicit operator Vector3(PXCMPoint3DF32 point)
    {
        return new Vector3(point.x, point.y, point.z);
    }
}
