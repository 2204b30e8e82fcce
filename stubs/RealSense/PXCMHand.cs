// Stand-in for the Intel RealSense SDK's hand module, configuration and data, over the simulated camera in RealSenseCamera.
using System;
using System.Collections.Generic;

/// <summary>
/// Tracks at most one hand. It can fire only the hand detected and hand not detected alerts and the
/// "fist" gesture, whatever other gesture names are enabled. The tracking mode, segmentation image,
/// stabiliser and smoothing settings are accepted and ignored, unlike the SDK, which applies them.
/// </summary>
public class PXCMHandModule : IDisposable
{
    internal PXCMHandModule(PXCMSenseManager manager)
    {
        Manager = manager;
        Gestures = new HashSet<string>();
    }

    internal PXCMSenseManager Manager { get; private set; }
    internal bool AlertsEnabled { get; set; }
    internal HashSet<string> Gestures { get; set; }

    public PXCMHandData CreateOutput()
    {
        return new PXCMHandData(this);
    }

    public PXCMHandConfiguration CreateActiveConfiguration()
    {
        return new PXCMHandConfiguration(this);
    }

    public void Dispose()
    {
    }
}

// Changes reach the module on ApplyChanges.
public class PXCMHandConfiguration : IDisposable
{
    PXCMHandModule      m_Module;
    bool                m_AlertsEnabled;
    HashSet<string>     m_Gestures;

    internal PXCMHandConfiguration(PXCMHandModule module)
    {
        m_Module = module;
        m_AlertsEnabled = module.AlertsEnabled;
        m_Gestures = new HashSet<string>(module.Gestures);
    }

    public pxcmStatus SetTrackingMode(PXCMHandData.TrackingModeType mode)
    {
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public pxcmStatus EnableSegmentationImage(bool enable)
    {
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public pxcmStatus EnableStabilizer(bool enable)
    {
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public pxcmStatus SetSmoothingValue(float smoothingValue)
    {
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public pxcmStatus EnableAllAlerts()
    {
        m_AlertsEnabled = true;
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public pxcmStatus EnableGesture(string gestureName)
    {
        m_Gestures.Add(gestureName);
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public pxcmStatus DisableAllGestures()
    {
        m_Gestures.Clear();
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public pxcmStatus ApplyChanges()
    {
        m_Module.AlertsEnabled = m_AlertsEnabled;
        m_Module.Gestures = new HashSet<string>(m_Gestures);
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public void Dispose()
    {
    }
}

public class PXCMHandData : IDisposable
{
    public enum TrackingModeType
    {
        TRACKING_MODE_EXTREMITIES,
    }

    public enum AccessOrderType
    {
        ACCESS_ORDER_NEAR_TO_FAR,
    }

    public enum ExtremityType
    {
        EXTREMITY_CENTER,
    }

    public enum AlertType
    {
        ALERT_HAND_DETECTED,
        ALERT_HAND_NOT_DETECTED,
    }

    public enum GestureStateType
    {
        GESTURE_STATE_START,
        GESTURE_STATE_END,
    }

    public struct AlertData
    {
        public AlertType label;
    }

    public struct GestureData
    {
        public string name;
        public GestureStateType state;
    }

    public struct ExtremityData
    {
        public PXCMPoint3DF32 pointImage;
        public PXCMPoint3DF32 pointWorld;
    }

    public class IHand
    {
        ExtremityData   m_Center;

        internal IHand(ExtremityData center)
        {
            m_Center = center;
        }

        /// <summary>
        /// Gives the hand's centre whatever label is asked for, where the SDK keeps a point for
        /// each extremity.
        /// </summary>
        public pxcmStatus QueryExtremityPoint(ExtremityType extremityLabel, out ExtremityData extremityPoint)
        {
            extremityPoint = m_Center;
            return pxcmStatus.PXCM_STATUS_NO_ERROR;
        }
    }

    PXCMHandModule      m_Module;
    int                 m_FrameNumber;
    IHand               m_Hand;
    bool                m_Fist;
    List<AlertData>     m_Alerts = new List<AlertData>();
    List<GestureData>   m_Gestures = new List<GestureData>();

    internal PXCMHandData(PXCMHandModule module)
    {
        m_Module = module;
    }

    // Outside a frame, on a frame already taken, or while paused, nothing changes.
    public pxcmStatus Update()
    {
        PXCMSenseManager manager = m_Module.Manager;
        RealSenseFrame frame = manager.Frame;
        if (manager.HandPaused || frame == null || manager.FrameNumber == m_FrameNumber)
        {
            return pxcmStatus.PXCM_STATUS_NO_ERROR;
        }
        m_FrameNumber = manager.FrameNumber;

        m_Alerts.Clear();
        m_Gestures.Clear();

        if (frame.HandInView != (m_Hand != null) && m_Module.AlertsEnabled)
        {
            m_Alerts.Add(new AlertData { label = frame.HandInView ? AlertType.ALERT_HAND_DETECTED : AlertType.ALERT_HAND_NOT_DETECTED });
        }

        // The fist belongs to the hand in view: a hand that comes in closed starts it, one that leaves closed ends it.
        bool fist = frame.HandInView && frame.Fist;
        if (fist != m_Fist && m_Module.Gestures.Contains("fist"))
        {
            m_Gestures.Add(new GestureData { name = "fist", state = fist ? GestureStateType.GESTURE_STATE_START : GestureStateType.GESTURE_STATE_END });
        }
        m_Fist = fist;

        m_Hand = null;
        if (frame.HandInView)
        {
            m_Hand = new IHand(new ExtremityData { pointImage = Project(frame.HandWorld), pointWorld = frame.HandWorld });
        }
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public int QueryFiredAlertsNumber()
    {
        return m_Alerts.Count;
    }

    public pxcmStatus QueryFiredAlertData(int index, out AlertData alertData)
    {
        if (index < 0 || index >= m_Alerts.Count)
        {
            alertData = new AlertData();
            return pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
        }
        alertData = m_Alerts[index];
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public int QueryFiredGesturesNumber()
    {
        return m_Gestures.Count;
    }

    public pxcmStatus QueryFiredGestureData(int index, out GestureData gestureData)
    {
        if (index < 0 || index >= m_Gestures.Count)
        {
            gestureData = new GestureData();
            return pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
        }
        gestureData = m_Gestures[index];
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    /// <summary>
    /// accessOrder is ignored, and only index 0 can hold a hand.
    /// </summary>
    public pxcmStatus QueryHandData(AccessOrderType accessOrder, int index, out IHand handData)
    {
        handData = index == 0 ? m_Hand : null;
        return handData != null ? pxcmStatus.PXCM_STATUS_NO_ERROR : pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
    }

    public void Dispose()
    {
    }

    // Pinhole projection into the 640x480 depth image (x right, y down in pixels); z is the depth in millimetres.
    static PXCMPoint3DF32 Project(PXCMPoint3DF32 world)
    {
        PXCMPoint3DF32 image = new PXCMPoint3DF32 { x = 320f, y = 240f, z = world.z * 1000f };
        if (world.z > 0f)
        {
            double fx = 320.0 / Math.Tan(RealSenseCamera.DepthFovX * Math.PI / 360.0);
            double fy = 240.0 / Math.Tan(RealSenseCamera.DepthFovY * Math.PI / 360.0);
            image.x = (float)(320.0 + fx * world.x / world.z);
            image.y = (float)(240.0 - fy * world.y / world.z);
        }
        return image;
    }
}
