// Stand-in for the Intel RealSense SDK's PXCMSenseManager and capture device, over the simulated camera in RealSenseCamera.
using System;

/// <summary>
/// AcquireFrame ignores ifall and timeout and never waits, unlike the SDK, which blocks until
/// samples arrive; here it only snapshots the simulated camera.
/// </summary>
public class PXCMSenseManager : IDisposable
{
    bool                m_HandEnabled;
    bool                m_FaceEnabled;
    bool                m_Initialised;
    PXCMHandModule      m_HandModule;
    PXCMFaceModule      m_FaceModule;
    PXCMCaptureManager  m_CaptureManager = new PXCMCaptureManager();

    PXCMSenseManager()
    {
    }

    // Numbers the frames from 1; Frame is null outside AcquireFrame/ReleaseFrame.
    internal int FrameNumber { get; private set; }
    internal RealSenseFrame Frame { get; private set; }
    internal bool HandPaused { get; private set; }
    internal bool FacePaused { get; private set; }

    public PXCMCaptureManager captureManager
    {
        get
        {
            return m_CaptureManager;
        }
    }

    public static PXCMSenseManager CreateInstance()
    {
        return new PXCMSenseManager();
    }

    public pxcmStatus EnableHand()
    {
        m_HandEnabled = true;
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public pxcmStatus EnableFace()
    {
        m_FaceEnabled = true;
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public pxcmStatus Init()
    {
        if (!RealSenseCamera.Plugged)
        {
            return pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
        }

        if (m_HandEnabled && m_HandModule == null)
        {
            m_HandModule = new PXCMHandModule(this);
        }
        if (m_FaceEnabled && m_FaceModule == null)
        {
            m_FaceModule = new PXCMFaceModule(this);
        }
        m_CaptureManager.device = new PXCMCapture.Device();
        m_Initialised = true;
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public PXCMHandModule QueryHand()
    {
        return m_HandModule;
    }

    public PXCMFaceModule QueryFace()
    {
        return m_FaceModule;
    }

    public pxcmStatus AcquireFrame(bool ifall, int timeout)
    {
        if (!m_Initialised || !RealSenseCamera.Plugged)
        {
            return pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
        }

        FrameNumber++;
        Frame = RealSenseCamera.Take();
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public void ReleaseFrame()
    {
        Frame = null;
    }

    /// <summary>
    /// Empty, unlike the SDK, which pauses the blob module.
    /// </summary>
    public void PauseBlob(bool pause)
    {
    }

    public void PauseHand(bool pause)
    {
        HandPaused = pause;
    }

    public void PauseFace(bool pause)
    {
        FacePaused = pause;
    }

    public void Close()
    {
        m_Initialised = false;
        Frame = null;
    }

    public void Dispose()
    {
        Close();
    }
}

public class PXCMCaptureManager
{
    internal PXCMCaptureManager()
    {
    }

    // Null until the SenseManager's Init succeeds.
    public PXCMCapture.Device device { get; internal set; }
}

public class PXCMCapture
{
    PXCMCapture()
    {
    }

    public class Device
    {
        internal Device()
        {
        }

        /// <summary>
        /// Fixed constants, not values read from a device.
        /// </summary>
        public PXCMPointF32 QueryColorFieldOfView()
        {
            return new PXCMPointF32 { x = RealSenseCamera.ColorFovX, y = RealSenseCamera.ColorFovY };
        }

        public PXCMPointF32 QueryDepthFieldOfView()
        {
            return new PXCMPointF32 { x = RealSenseCamera.DepthFovX, y = RealSenseCamera.DepthFovY };
        }
    }
}
