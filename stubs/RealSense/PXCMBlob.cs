// Stand-in for the Intel RealSense SDK's blob module and data: declared for CylavelRealSense to compile; nothing creates them.
using System;

/// <summary>
/// Detects nothing: the blob count is always 0 and QueryBlob fails with a null blob, where the SDK
/// reports the blobs it segments.
/// </summary>
public class PXCMBlobModule : IDisposable
{
    PXCMBlobModule()
    {
    }

    public void Dispose()
    {
    }
}

public class PXCMBlobData : IDisposable
{
    public enum SegmentationImageType
    {
        SEGMENTATION_IMAGE_DEPTH,
    }

    public enum AccessOrderType
    {
        ACCESS_ORDER_NEAR_TO_FAR,
    }

    public enum ExtremityType
    {
        EXTREMITY_CENTER,
        EXTREMITY_CLOSEST,
    }

    public class IBlob
    {
        IBlob()
        {
        }

        public PXCMPoint3DF32 QueryExtremityPoint(ExtremityType extremityLabel)
        {
            return new PXCMPoint3DF32();
        }
    }

    PXCMBlobData()
    {
    }

    public pxcmStatus Update()
    {
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public int QueryNumberOfBlobs()
    {
        return 0;
    }

    public pxcmStatus QueryBlob(int index, SegmentationImageType segmentationImageType, AccessOrderType accessOrderType, out IBlob blobData)
    {
        blobData = null;
        return pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
    }

    public void Dispose()
    {
    }
}
