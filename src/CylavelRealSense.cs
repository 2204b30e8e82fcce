/*
 * Wraps a RealSense sense manager as a single Unity component that other scripts reach through
 * Instance. Awake registers the singleton and resets state. Init must be called separately: it
 * enables hand and face tracking, configures both, and loads the face-recognition database from
 * disk, and a failure anywhere in it tears everything down again. Each Update acquires one camera
 * frame, copies blob, hand and face results into cached fields, and releases the frame; the public
 * properties only return those cached values. On quit the recognition database is written back to
 * disk before the pipeline is disposed.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public class CylavelRealSense : MonoBehaviour
{
    /// <summary>
    /// Both the load and the save path append this name directly to Core.Instance.DataPath with no
    /// separator, so DataPath has to end in one for the file to sit inside that folder.
    /// </summary>
    const string FaceRecognitionDbFileName = "FaceRecognitionDB.rs";

    /// <summary>
    /// Set once in Awake; a second component's Awake throws instead of replacing it.
    /// </summary>
    public static CylavelRealSense Instance;

    // Instance Variables

    PXCMSenseManager    m_SenseManager;

    /// <summary>
    /// The Paused flags mirror what was last passed to the manager's Pause calls, and Update skips
    /// a module while its flag is set.
    /// </summary>
    bool                m_BlobPaused;
    PXCMBlobModule      m_BlobModule;
    PXCMBlobData        m_BlobData;
    bool                m_BlobDetected;
    /// <summary>
    /// True only when the nearest blob's points were read this frame; m_BlobDetected alone does not
    /// mean a position exists.
    /// </summary>
    bool                m_BlobPos_Valid;
    Vector3             m_BlobPos_Center;
    Vector3             m_BlobPos_Closest;

    bool                m_HandPaused;
    PXCMHandModule      m_HandModule;
    PXCMHandData        m_HandData;
    bool                m_HandDetected;
    /// <summary>
    /// Image-space and world-space center of the nearest hand; both keep their last values when the
    /// hand is lost.
    /// </summary>
    Vector3             m_HandPos_Screen;
    Vector3             m_HandPos_World;
    /// <summary>
    /// Latched by ProcessGesture from fist START and END events rather than recomputed every frame.
    /// </summary>
    bool                m_HandGestureFist;
    
    bool                m_FacePaused;
    PXCMFaceModule      m_FaceModule;
    PXCMFaceData        m_FaceData;
    /// <summary>
    /// Uninit does not touch this flag or m_RegisterUser, so both survive a teardown and a new
    /// Init.
    /// </summary>
    bool                m_EnableUserSearch;
    /// <summary>
    /// A one-shot request. Update clears it after the first frame that has a face while user search
    /// is on.
    /// </summary>
    bool                m_RegisterUser;
    /// <summary>
    /// -1 means no recognised user. Uninit and ClearCurrentUserId restore -1, and Update only
    /// adopts or registers an id while the value is -1.
    /// </summary>
    int                 m_CurrentUserId;
    bool                m_FaceDetected;
    bool                m_HeadPos_Valid;
    bool                m_FaceAngles_Valid;
    Vector3             m_HeadPos_World;
    Vector3             m_FaceEulerAngles;
    /// <summary>
    /// Mouth-open expression intensity as reported by the face module; 0 when there is no face or
    /// no expression result.
    /// </summary>
    int                 m_FaceMouthOpen;

    /// <summary>
    /// Turns a failed SDK status into an exception, so Init can run its steps in a straight line
    /// and let its single catch handle any failure.
    /// </summary>
    void
    ValidateStatus(pxcmStatus status)
    {
        if (!status.IsSuccessful())
        {
            throw new Exception("RealSense Error:  " + status.ToString());
        }
    }

    void
    Awake()
    {
        // A second instance is a hard error rather than a silent replacement, because
        // NGUIRealSenseInput reads everything through Instance.
        if (Instance != null)
        {
            throw new UnityException("Attempting to instantiate more than one CylavelRealSense.");
        }

        Instance = this;
        
        // With every reference still null this only resets the cached values, notably setting
        // m_CurrentUserId to -1.
        Uninit();
    }

    void
    OnApplicationQuit()
    {
        UnityEngine.Debug.Log("CylavelRealSense.OnApplicationQuit()");
        
        // Must run before Uninit, which disposes and nulls the m_FaceData that the save reads
        // from.
        SaveFaceRecognitionDB();

        Uninit();
    }

    public void
    Uninit()
    {
    // Blob
        if (m_BlobData != null)
        {
            // Each module is paused on the manager before its output object is disposed. Init
            // creates the data objects only after m_SenseManager, so the manager is non-null
            // whenever they are.
            m_SenseManager.PauseBlob(true);
            m_BlobData.Dispose();
        }
        if (m_BlobModule != null)
        {
            m_BlobModule.Dispose();
        }

    // Hand
        if (m_HandData != null)
        {
            m_SenseManager.PauseHand(true);
            m_HandData.Dispose();
        }
        if (m_HandModule != null)
        {
            m_HandModule.Dispose();
        }

    // Face
        if (m_FaceData != null)
        {
            m_SenseManager.PauseFace(true);
            m_FaceData.Dispose();
        }
        if (m_FaceModule != null)
        {
            m_FaceModule.Dispose();
        }

    // SenseManager
        if (m_SenseManager != null)
        {
            m_SenseManager.Close();
            m_SenseManager.Dispose();
        }

        // Clearing the manager reference is what makes IsValid false and turns Update into a
        // no-op.
        m_SenseManager      = null;
        m_BlobPaused        = false;
        m_BlobModule        = null;
        m_BlobData          = null;
        m_BlobDetected      = false;
        m_BlobPos_Valid     = false;
        m_BlobPos_Center    = Vector3.zero;
        m_BlobPos_Closest   = Vector3.zero;
        m_HandPaused        = false;
        m_HandModule        = null;
        m_HandData          = null;
        m_HandDetected      = false;
        m_HandPos_Screen    = Vector3.zero;
        m_HandPos_World     = Vector3.zero;
        m_HandGestureFist   = false;
        m_FacePaused        = false;
        m_FaceModule        = null;
        m_FaceData          = null;
        m_CurrentUserId     = -1;
        m_FaceDetected      = false;
        m_HeadPos_Valid     = false;
        m_FaceAngles_Valid  = false;
        m_HeadPos_World     = Vector3.zero;
        m_FaceEulerAngles   = Vector3.zero;
        m_FaceMouthOpen     = 0;
    }

    /// <summary>
    /// Modules are enabled on the manager before its Init, and only then queried, given an output
    /// object and configured. Any failed status or null result throws into the catch below, which
    /// logs it and calls Uninit, so a half-built pipeline is disposed and IsValid reads false.
    /// </summary>
    public void
    Init()
    {
        try
        {
            m_SenseManager = PXCMSenseManager.CreateInstance();
            if (m_SenseManager == null)
            {
                throw new Exception("Failed to create SenseManager");
            }

            ValidateStatus(m_SenseManager.EnableHand());
            ValidateStatus(m_SenseManager.EnableFace());
            ValidateStatus(m_SenseManager.Init());

        // Hand
            m_HandModule = m_SenseManager.QueryHand();
            if (m_HandModule == null)
            {
                throw new Exception("Failed to create HandModule");
            }
            
            m_HandData = m_HandModule.CreateOutput();
            if (m_HandData == null)
            {
                throw new Exception("Failed to create HandData");
            }

            PXCMHandConfiguration handConfig = m_HandModule.CreateActiveConfiguration();
            if (handConfig == null)
            {
                throw new Exception("Failed to create HandConfiguration");
            }

            // Extremities mode is what provides the EXTREMITY_CENTER point read in Update.
            // Only the fist gesture is enabled; Update passes it to ProcessGesture.
            ValidateStatus(handConfig.SetTrackingMode(PXCMHandData.TrackingModeType.TRACKING_MODE_EXTREMITIES));
            ValidateStatus(handConfig.EnableSegmentationImage(false));
            ValidateStatus(handConfig.EnableStabilizer(true));
            ValidateStatus(handConfig.SetSmoothingValue(1.0f));
            ValidateStatus(handConfig.EnableAllAlerts());
            ValidateStatus(handConfig.DisableAllGestures());
            ValidateStatus(handConfig.EnableGesture("fist"));

            ValidateStatus(handConfig.ApplyChanges());
            // The configuration object is only needed until ApplyChanges and is released right
            // after it.
            handConfig.Dispose();

            UnityEngine.Debug.Log("CylavelRealSense:  Hand tracking initialized.");


        // Face
            m_FaceModule = m_SenseManager.QueryFace();
            if (m_FaceModule == null)
            {
                throw new Exception("Failed to create FaceModule");
            }

            m_FaceData = m_FaceModule.CreateOutput();
            if (m_FaceData == null)
            {
                throw new Exception("Failed to create FaceData");
            }

            PXCMFaceConfiguration faceConfig = m_FaceModule.CreateActiveConfiguration();
            if (faceConfig == null)
            {
                throw new Exception("Failed to create FaceConfiguration");
            }

            // Only one face is tracked, so the face at index 0 in Update is the only one; the
            // strategy decides which face that is when several are in view.
            faceConfig.strategy = PXCMFaceConfiguration.TrackingStrategyType.STRATEGY_CLOSEST_TO_FARTHEST;
            faceConfig.pose.isEnabled = true;
            faceConfig.pose.maxTrackedFaces = 1;
            faceConfig.pose.smoothingLevel = PXCMFaceConfiguration.SmoothingLevelType.SMOOTHING_MEDIUM;
            faceConfig.EnableAllAlerts();

            PXCMFaceConfiguration.RecognitionConfiguration recognitionConfig = faceConfig.QueryRecognition();
            if (recognitionConfig == null)
            {
                throw new Exception("Failed to create RecognitionConfiguration");
            }

            recognitionConfig.Enable();
            // CreateStorage fills storageDesc for the named storage. The user cap is then set to
            // 10 before SetStorageDesc writes the descriptor back.
            PXCMFaceConfiguration.RecognitionConfiguration.RecognitionStorageDesc storageDesc = new PXCMFaceConfiguration.RecognitionConfiguration.RecognitionStorageDesc();
            recognitionConfig.CreateStorage("FaceRecognitionDB", out storageDesc);
            storageDesc.maxUsers = 10;
            // Loads the database written by SaveFaceRecognitionDB on an earlier quit, before the
            // configuration is applied.
            LoadFaceRecognitionDB(recognitionConfig);
            recognitionConfig.SetStorageDesc("FaceRecognitionDB", storageDesc);
            recognitionConfig.SetRegistrationMode(PXCMFaceConfiguration.RecognitionConfiguration.RecognitionRegistrationMode.REGISTRATION_MODE_CONTINUOUS);

            ValidateStatus(faceConfig.ApplyChanges());
            faceConfig.Dispose();

            UnityEngine.Debug.Log("CylavelRealSense:  Face tracking initialized.");
        }
        catch (Exception e)
        {
            // Exceptions from any step end here, and Uninit disposes whatever was created so far.
            UnityEngine.Debug.LogException(e);
            Uninit();
        }
    }

    /// <summary>
    /// Reads the saved recognition database file, if present, into the configuration's database
    /// buffer. A missing file or a read error is only logged, so Init continues without stored
    /// users instead of failing.
    /// </summary>
    void
    LoadFaceRecognitionDB(PXCMFaceConfiguration.RecognitionConfiguration recognitionConfig)
    {
        try
        {
            string dbFileName = Core.Instance.DataPath + FaceRecognitionDbFileName;
            if (File.Exists(dbFileName))
            {
                byte[] db = File.ReadAllBytes(dbFileName);
                recognitionConfig.SetDatabaseBuffer(db);
                
                UnityEngine.Debug.Log("Loaded FaceRecognitionDB:  " + dbFileName);
            }
            else
            {
                UnityEngine.Debug.Log("Missing FaceRecognitionDB:  " + dbFileName);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Failed to load FaceRecognitionDB");
            UnityEngine.Debug.LogException(e);
        }
    }
    
    void
    SaveFaceRecognitionDB()
    {
        // There is nothing to save when Init never ran or failed, since Uninit has already nulled
        // the manager and the face data.
        if (m_SenseManager == null)
        {
            return;
        }

        try
        {
            string dbFileName = Core.Instance.DataPath + FaceRecognitionDbFileName;
            PXCMFaceData.RecognitionModuleData recognitionData = m_FaceData.QueryRecognitionModule();
            if (recognitionData == null)
            {
                throw new Exception("Failed to create RecognitionModuleData");
            }

            // The size is queried first so that the buffer matches the length the recognition
            // module reports.
            Int32 dbSize = recognitionData.QueryDatabaseSize();
            byte[] db = new byte[dbSize];

            // If the module does not fill the buffer, the file on disk is left as it was.
            if (recognitionData.QueryDatabaseBuffer(db))
            {
                File.WriteAllBytes(dbFileName, db);
                UnityEngine.Debug.Log("Saved FaceRecognitionDB:  " + dbFileName);
            }
            else
            {
                UnityEngine.Debug.Log("Failed to save FaceRecognitionDB:  " + dbFileName);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Failed to save FaceRecognitionDB");
            UnityEngine.Debug.LogException(e);
        }
    }

    /// <summary>
    /// Runs once per Unity frame and does nothing until Init has succeeded. Whenever no frame is
    /// acquired, every cached value keeps what the last successful frame wrote.
    /// </summary>
    void
    Update()
    {
        if (m_SenseManager == null)
        {
            return;
        }

        try
        {
            // Acquire Frame
            pxcmStatus status = m_SenseManager.AcquireFrame(true, 0);
            // When the status is not successful, nothing is read and no frame is released in this
            // Unity frame.
            if (status.IsSuccessful())
            {
            // Blob Tracking
                if (m_BlobPaused == false && m_BlobData != null)
                {
                    // The blob results are reset at the start of each successful update, so
                    // positions from a lost blob do not carry over. m_BlobDetected becomes true
                    // even when zero blobs are found.
                    if (m_BlobData.Update().IsSuccessful())
                    {
                        m_BlobDetected = true;
                        m_BlobPos_Valid = false;
                        m_BlobPos_Center = Vector3.zero;
                        m_BlobPos_Closest = Vector3.zero;

                        int numBlobs = m_BlobData.QueryNumberOfBlobs();

                        if (numBlobs > 0)
                        {
                            PXCMBlobData.IBlob blob;
                            // Index 0 in near-to-far order is the blob nearest the camera.
                            status = m_BlobData.QueryBlob(0, PXCMBlobData.SegmentationImageType.SEGMENTATION_IMAGE_DEPTH, PXCMBlobData.AccessOrderType.ACCESS_ORDER_NEAR_TO_FAR, out blob);
                            if (status.IsSuccessful())
                            {
                                m_BlobPos_Valid = true;
                                m_BlobPos_Center = (Vector3)blob.QueryExtremityPoint(PXCMBlobData.ExtremityType.EXTREMITY_CENTER);
                                m_BlobPos_Closest = (Vector3)blob.QueryExtremityPoint(PXCMBlobData.ExtremityType.EXTREMITY_CLOSEST);
                            }
                        }
                    }
                }

            // Hand Tracking
                if (m_HandPaused == false && m_HandData != null)
                {
                    if (m_HandData.Update().IsSuccessful())
                    {
                        // Only the detected flag is reset; the hand positions keep their previous
                        // values until a new center point is read.
                        m_HandDetected = false;

                        // Handle Alerts
                        for (Int32 i = 0; i < m_HandData.QueryFiredAlertsNumber(); ++i)
                        {
                            PXCMHandData.AlertData alertData;
                            m_HandData.QueryFiredAlertData(i, out alertData);
                            UnityEngine.Debug.Log("HandAlert:  " + alertData.label);
                        }

                        // Handle Gestures
                        for (Int32 i = 0; i < m_HandData.QueryFiredGesturesNumber(); ++i)
                        {
                            PXCMHandData.GestureData gestureData;
                            m_HandData.QueryFiredGestureData(i, out gestureData);
                            ProcessGesture(gestureData);
                        }

                        // Handle Hand Data
                        PXCMHandData.IHand handData;
                        // Index 0 in near-to-far order selects the nearest hand.
                        status = m_HandData.QueryHandData(PXCMHandData.AccessOrderType.ACCESS_ORDER_NEAR_TO_FAR, 0, out handData);
                        if (status.IsSuccessful())
                        {
                            PXCMHandData.ExtremityData extremityData;
                            status = handData.QueryExtremityPoint(PXCMHandData.ExtremityType.EXTREMITY_CENTER, out extremityData);
                            if (status.IsSuccessful())
                            {
                                m_HandDetected = true;
                                m_HandPos_Screen = new Vector3(extremityData.pointImage.x, extremityData.pointImage.y, extremityData.pointImage.z);
                                m_HandPos_World = new Vector3(extremityData.pointWorld.x, extremityData.pointWorld.y, extremityData.pointWorld.z);
                            }
                        }
                    }
                }
                
            // Face Tracking
                if (m_FacePaused == false && m_FaceData != null)
                {
                    if (m_FaceData.Update().IsSuccessful())
                    {
                        // Unlike the hand block, all face outputs are reset on each successful
                        // update. A frame without a face therefore reads as not detected, with
                        // zero position, angles and mouth value.
                        m_FaceDetected = false;
                        m_HeadPos_Valid = false;
                        m_FaceAngles_Valid = false;
                        m_HeadPos_World = Vector3.zero;
                        m_FaceEulerAngles = Vector3.zero;
                        m_FaceMouthOpen = 0;

                        int numFaces = m_FaceData.QueryNumberOfDetectedFaces();
                        if (numFaces > 0)
                        {
                            // Only the first face is read, which with maxTrackedFaces set to 1 in
                            // Init is the single tracked face.
                            PXCMFaceData.Face firstFace = m_FaceData.QueryFaceByIndex(0);
                            if(firstFace != null)
                            {
                                // Handle User Registration or Retrieval
                                if (m_EnableUserSearch)
                                {
                                    PXCMFaceData.RecognitionData recognitionData = firstFace.QueryRecognition();

                                    // A face the database already knows is adopted only while no
                                    // user is current, so a known id sticks until
                                    // ClearCurrentUserId. Because this runs before registration, a
                                    // known face gets its stored id instead of a new one.
                                    if (m_CurrentUserId == -1 && recognitionData.IsRegistered())
                                    {
                                        m_CurrentUserId = recognitionData.QueryUserID();
                                        UnityEngine.Debug.Log("Existing Registered UserId:  " + m_CurrentUserId);
                                    }

                                    // A pending request registers the face only if no id is
                                    // current yet, and the request is consumed either way.
                                    // Example: RegisterUser set while CurrentUserId is 3 leaves
                                    // the id at 3 and clears the flag.
                                    if (m_RegisterUser)
                                    {
                                        if (m_CurrentUserId == -1)
                                        {
                                            m_CurrentUserId = recognitionData.RegisterUser();
                                            UnityEngine.Debug.Log("New Registered UserId:  " + m_CurrentUserId);
                                        }
                                        m_RegisterUser = false;
                                    }
                                }

                                // Handle Pose Data
                                PXCMFaceData.PoseData poseData = firstFace.QueryPose();
                                if (poseData != null)
                                {
                                    // FaceDetected depends only on pose data being present. Head
                                    // position and angles carry their own validity flags because
                                    // each query can fail on its own.
                                    m_FaceDetected = true;

                                    PXCMFaceData.PoseEulerAngles angles;
                                    PXCMFaceData.HeadPosition headPosition;
                                    Int32 confidence = poseData.QueryConfidence();

                                    if (poseData.QueryHeadPosition(out headPosition))
                                    {
                                        m_HeadPos_Valid = true;
                                        m_HeadPos_World = new Vector3(headPosition.headCenter.x, headPosition.headCenter.y, headPosition.headCenter.z);
                                    }

                                    if (poseData.QueryPoseAngles(out angles))
                                    {
                                        m_FaceAngles_Valid = true;
                                        // Pitch, yaw and roll go into x, y and z of
                                        // FaceEulerAngles, in that order.
                                        m_FaceEulerAngles = new Vector3(angles.pitch, angles.yaw, angles.roll);
                                    }
                                }

                                // Handle Expression Data
                                PXCMFaceData.ExpressionsData expression = firstFace.QueryExpressions();
                                PXCMFaceData.ExpressionsData.FaceExpressionResult result;
                                if (expression != null && expression.QueryExpression(PXCMFaceData.ExpressionsData.FaceExpression.EXPRESSION_MOUTH_OPEN, out result))
                                {
                                    m_FaceMouthOpen = result.intensity;
                                }
                            }
                        }
                    }
                }
                // Release Frame
                m_SenseManager.ReleaseFrame();
            
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            // Releasing here lets the next Update acquire a new frame after an exception partway
            // through reading.
            m_SenseManager.ReleaseFrame();
        }
    }

    /// <summary>
    /// Latches the fist state from START/END events.
    /// </summary>
    void
    ProcessGesture(PXCMHandData.GestureData gestureData)
    {
        UnityEngine.Debug.Log("Gesture:  " + gestureData.name);

        // Any other gesture name, and any state besides START or END, leaves the latch unchanged.
        if (gestureData.name == "fist")
        {
            if(gestureData.state == PXCMHandData.GestureStateType.GESTURE_STATE_START)
            {
                m_HandGestureFist = true;
            }
            else if (gestureData.state == PXCMHandData.GestureStateType.GESTURE_STATE_END)
            {
                m_HandGestureFist = false;
            }
        }
    }


// Accessors 

    public bool IsValid
    {
        get
        {
            // False before Init, after a failed Init and after Uninit. Update and the pause
            // setters rely on the same null check.
            return m_SenseManager != null;
        }
    }

    public Vector2 FovColor
    {
        get
        {
            // There is no null check here, so read FovColor and FovDepth only while IsValid is
            // true.
            PXCMCapture.Device device = m_SenseManager.captureManager.device;
            return new Vector2(device.QueryColorFieldOfView().x, device.QueryColorFieldOfView().y);
        }
    }

    public Vector2 FovDepth
    {
        get
        {
            PXCMCapture.Device device = m_SenseManager.captureManager.device;
            return new Vector2(device.QueryDepthFieldOfView().x, device.QueryDepthFieldOfView().y);
        }
    }

    public bool BlobPaused
    {
        get
        {
            return m_BlobPaused;
        }
        set
        {
            // Ignored before Init, so a pause requested earlier is lost; Uninit also resets the
            // flag to false. The hand and face setters follow the same rule.
            if (m_SenseManager == null)
            {
                return;
            }

            m_BlobPaused = value;
            m_SenseManager.PauseBlob(value);
            UnityEngine.Debug.Log("CylavelRealSense:  BlobPaused = " + value);
        }
    }

    public bool BlobDetected
    {
        get
        {
            // Set by any successful blob update, even one with no blobs; check BlobPosValid before
            // using the positions.
            return m_BlobDetected;
        }
    }

    public bool BlobPosValid
    {
        get
        {
            return m_BlobPos_Valid;
        }
    }

    public Vector3 BlobPosCenter
    {
        get
        {
            return m_BlobPos_Center;
        }
    }

    public Vector3 BlobPosClosest
    {
        get
        {
            return m_BlobPos_Closest;
        }
    }
    
    public bool HandPaused
    {
        get
        {
            return m_HandPaused;
        }
        set
        {
            if (m_SenseManager == null)
            {
                return;
            }

            m_HandPaused = value;
            m_SenseManager.PauseHand(value);
            UnityEngine.Debug.Log("CylavelRealSense:  HandPaused = " + value);
        }
    }

    public bool HandDetected
    {
        get
        {
            // Can be false while HandScreenPosition and HandWorldPosition still hold the last
            // detected values.
            return m_HandDetected;
        }
    }

    public Vector3 HandScreenPosition
    {
        get
        {
            return m_HandPos_Screen;
        }
    }

    public Vector3 HandWorldPosition
    {
        get
        {
            return m_HandPos_World;
        }
    }
    
    public bool FacePaused
    {
        get
        {
            return m_FacePaused;
        }
        set
        {
            if (m_SenseManager == null)
            {
                return;
            }

            m_FacePaused = value;
            m_SenseManager.PauseFace(value);
            UnityEngine.Debug.Log("CylavelRealSense:  FacePaused = " + value);
        }
    }

    public bool EnableUserSearch
    {
        get { return m_EnableUserSearch; }
        // Update reads this every frame. While it is false, no user lookup or registration happens
        // and a RegisterUser request stays pending.
        set { m_EnableUserSearch = value; }
    }

    public bool RegisterUser
    {
        get { return m_RegisterUser; }
        set { m_RegisterUser = value; }
    }

    public void ClearCurrentUserId()
    {
        // Lets Update adopt or register the next face it sees as the new current user.
        m_CurrentUserId = -1;
    }

    public int CurrentUserId
    {
        get { return m_CurrentUserId; }
    }

    public bool FaceDetected
    {
        get
        {
            return m_FaceDetected;
        }
    }

    public bool HeadPosValid
    {
        get
        {
            return m_HeadPos_Valid;
        }
    }

    public Vector3 HeadWorldPosition
    {
        get
        {
            return m_HeadPos_World;
        }
    }

    public bool FaceAnglesValid
    {
        get
        {
            return m_FaceAngles_Valid;
        }
    }

    public Vector3 FaceEulerAngles
    {
        get
        {
            return m_FaceEulerAngles;
        }
    }

    public int MouthOpen
    {
        get
        {
            return m_FaceMouthOpen;
        }
    }

    public bool GestureFist
    {
        get
        {
            // This is the latched state from fist gesture events, which NGUIRealSenseInput turns
            // into mouse button 0.
            return m_HandGestureFist;
        }
    }
}
