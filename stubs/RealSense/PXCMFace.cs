// Stand-in for the Intel RealSense SDK's face module, configuration and data (pose, mouth, recognition), over the simulated camera in RealSenseCamera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Reports at most one face, built from the simulated camera's frame, where the SDK can track
/// several. The strategy, pose, smoothing, alert and registration-mode settings are accepted but
/// change nothing that is reported. Pose, expression and recognition data are always present for a
/// face in view, with no need to enable them.
/// </summary>
public class PXCMFaceModule : IDisposable
{
    internal PXCMFaceModule(PXCMSenseManager manager)
    {
        Manager = manager;
        Database = new RealSenseFaceDatabase();
    }

    internal PXCMSenseManager Manager { get; private set; }
    internal RealSenseFaceDatabase Database { get; set; }

    public PXCMFaceData CreateOutput()
    {
        return new PXCMFaceData(this);
    }

    public PXCMFaceConfiguration CreateActiveConfiguration()
    {
        return new PXCMFaceConfiguration(this);
    }

    public void Dispose()
    {
    }
}

// Changes reach the module on ApplyChanges.
public class PXCMFaceConfiguration : IDisposable
{
    public enum TrackingStrategyType
    {
        STRATEGY_CLOSEST_TO_FARTHEST,
    }

    public enum SmoothingLevelType
    {
        SMOOTHING_MEDIUM,
    }

    public class PoseConfiguration
    {
        public bool isEnabled;
        public int maxTrackedFaces;
        public SmoothingLevelType smoothingLevel;
    }

    public class RecognitionConfiguration
    {
        public enum RecognitionRegistrationMode
        {
            REGISTRATION_MODE_CONTINUOUS,
        }

        public struct RecognitionStorageDesc
        {
            public int maxUsers;
        }

        internal RecognitionConfiguration(RealSenseFaceDatabase database)
        {
            Database = database;
        }

        internal RealSenseFaceDatabase Database { get; private set; }

        /// <summary>
        /// Empty: recognition data is produced whether or not this is called, where the SDK
        /// recognises faces only once recognition is enabled.
        /// </summary>
        public void Enable()
        {
        }

        /// <summary>
        /// storageName is ignored; the returned description only carries the database's current
        /// user limit.
        /// </summary>
        public pxcmStatus CreateStorage(string storageName, out RecognitionStorageDesc storage)
        {
            storage = new RecognitionStorageDesc { maxUsers = Database.MaxUsers };
            return pxcmStatus.PXCM_STATUS_NO_ERROR;
        }

        public pxcmStatus SetStorageDesc(string storageName, RecognitionStorageDesc storage)
        {
            Database.MaxUsers = storage.maxUsers;
            return pxcmStatus.PXCM_STATUS_NO_ERROR;
        }

        public pxcmStatus SetRegistrationMode(RecognitionRegistrationMode mode)
        {
            return pxcmStatus.PXCM_STATUS_NO_ERROR;
        }

        // A buffer that does not decode leaves the database as it was.
        public pxcmStatus SetDatabaseBuffer(byte[] buffer)
        {
            RealSenseFaceDatabase database = RealSenseFaceDatabase.Decode(buffer);
            if (database == null)
            {
                return pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
            }
            database.MaxUsers = Database.MaxUsers;
            Database = database;
            return pxcmStatus.PXCM_STATUS_NO_ERROR;
        }
    }

    public TrackingStrategyType strategy;
    public PoseConfiguration pose = new PoseConfiguration();

    PXCMFaceModule              m_Module;
    RecognitionConfiguration    m_Recognition;

    internal PXCMFaceConfiguration(PXCMFaceModule module)
    {
        m_Module = module;
        m_Recognition = new RecognitionConfiguration(module.Database.Copy());
    }

    public void EnableAllAlerts()
    {
    }

    public RecognitionConfiguration QueryRecognition()
    {
        return m_Recognition;
    }

    public pxcmStatus ApplyChanges()
    {
        m_Module.Database = m_Recognition.Database.Copy();
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public void Dispose()
    {
    }
}

public class PXCMFaceData : IDisposable
{
    public struct HeadPosition
    {
        public PXCMPoint3DF32 headCenter;
    }

    public struct PoseEulerAngles
    {
        public float pitch;
        public float yaw;
        public float roll;
    }

    public class PoseData
    {
        HeadPosition        m_Head;
        PoseEulerAngles     m_Angles;

        internal PoseData(HeadPosition head, PoseEulerAngles angles)
        {
            m_Head = head;
            m_Angles = angles;
        }

        /// <summary>
        /// A fixed 100, where the SDK reports how sure the pose estimate is.
        /// </summary>
        public int QueryConfidence()
        {
            return 100;
        }

        /// <summary>
        /// Always true, where the SDK can report that no head position is available.
        /// </summary>
        public bool QueryHeadPosition(out HeadPosition outHeadPosition)
        {
            outHeadPosition = m_Head;
            return true;
        }

        public bool QueryPoseAngles(out PoseEulerAngles outPoseEulerAngles)
        {
            outPoseEulerAngles = m_Angles;
            return true;
        }
    }

    public class ExpressionsData
    {
        public enum FaceExpression
        {
            EXPRESSION_MOUTH_OPEN,
        }

        public struct FaceExpressionResult
        {
            public int intensity;
        }

        int     m_MouthOpen;

        internal ExpressionsData(int mouthOpen)
        {
            m_MouthOpen = mouthOpen;
        }

        /// <summary>
        /// The expression asked for is ignored: every query gives the mouth-open intensity.
        /// </summary>
        public bool QueryExpression(FaceExpression expression, out FaceExpressionResult expressionResult)
        {
            expressionResult = new FaceExpressionResult { intensity = m_MouthOpen };
            return true;
        }
    }

    // Reads the module's database as it is now, so a registration shows at once.
    public class RecognitionData
    {
        PXCMFaceModule  m_Module;
        string          m_Who;

        internal RecognitionData(PXCMFaceModule module, string who)
        {
            m_Module = module;
            m_Who = who;
        }

        public bool IsRegistered()
        {
            return m_Module.Database.Find(m_Who) > 0;
        }

        public int QueryUserID()
        {
            return m_Module.Database.Find(m_Who);
        }

        // The face's id: its existing one, a new one, or -1 once the storage holds maxUsers.
        public int RegisterUser()
        {
            return m_Module.Database.Register(m_Who);
        }
    }

    public class RecognitionModuleData
    {
        PXCMFaceModule  m_Module;

        internal RecognitionModuleData(PXCMFaceModule module)
        {
            m_Module = module;
        }

        public int QueryDatabaseSize()
        {
            return m_Module.Database.Encode().Length;
        }

        public bool QueryDatabaseBuffer(byte[] buffer)
        {
            byte[] db = m_Module.Database.Encode();
            if (buffer == null || buffer.Length < db.Length)
            {
                return false;
            }
            Array.Copy(db, buffer, db.Length);
            return true;
        }
    }

    public class Face
    {
        PoseData            m_Pose;
        ExpressionsData     m_Expressions;
        RecognitionData     m_Recognition;

        internal Face(PXCMFaceModule module, RealSenseFrame frame)
        {
            m_Pose = new PoseData(
                new HeadPosition { headCenter = frame.HeadCenter },
                new PoseEulerAngles { pitch = frame.Pitch, yaw = frame.Yaw, roll = frame.Roll });
            m_Expressions = new ExpressionsData(frame.MouthOpen);
            m_Recognition = new RecognitionData(module, frame.FaceWho);
        }

        public PoseData QueryPose()
        {
            return m_Pose;
        }

        public ExpressionsData QueryExpressions()
        {
            return m_Expressions;
        }

        public RecognitionData QueryRecognition()
        {
            return m_Recognition;
        }
    }

    PXCMFaceModule  m_Module;
    int             m_FrameNumber;
    Face            m_Face;

    internal PXCMFaceData(PXCMFaceModule module)
    {
        m_Module = module;
    }

    // Outside a frame, on a frame already taken, or while paused, nothing changes.
    public pxcmStatus Update()
    {
        PXCMSenseManager manager = m_Module.Manager;
        RealSenseFrame frame = manager.Frame;
        if (manager.FacePaused || frame == null || manager.FrameNumber == m_FrameNumber)
        {
            return pxcmStatus.PXCM_STATUS_NO_ERROR;
        }
        m_FrameNumber = manager.FrameNumber;

        m_Face = frame.FaceInView ? new Face(m_Module, frame) : null;
        return pxcmStatus.PXCM_STATUS_NO_ERROR;
    }

    public int QueryNumberOfDetectedFaces()
    {
        return m_Face != null ? 1 : 0;
    }

    public Face QueryFaceByIndex(int index)
    {
        return index == 0 ? m_Face : null;
    }

    public RecognitionModuleData QueryRecognitionModule()
    {
        return new RecognitionModuleData(m_Module);
    }

    public void Dispose()
    {
    }
}

// The recognition database: registered people by name, with ids from 1.
// Bytes: "RSDB", an int32 count, then per person an int32 id and a length-prefixed UTF-8 name (little-endian).
internal sealed class RealSenseFaceDatabase
{
    static readonly byte[] Magic = Encoding.ASCII.GetBytes("RSDB");

    List<int>       m_Ids = new List<int>();
    List<string>    m_Names = new List<string>();

    public int MaxUsers = 10;

    public int Find(string who)
    {
        int index = m_Names.IndexOf(who);
        return index >= 0 ? m_Ids[index] : -1;
    }

    public int Register(string who)
    {
        int id = Find(who);
        if (id > 0)
        {
            return id;
        }
        if (m_Ids.Count >= MaxUsers)
        {
            return -1;
        }

        id = 1;
        foreach (int existing in m_Ids)
        {
            id = Math.Max(id, existing + 1);
        }
        m_Ids.Add(id);
        m_Names.Add(who);
        return id;
    }

    public RealSenseFaceDatabase Copy()
    {
        RealSenseFaceDatabase copy = new RealSenseFaceDatabase();
        copy.m_Ids.AddRange(m_Ids);
        copy.m_Names.AddRange(m_Names);
        copy.MaxUsers = MaxUsers;
        return copy;
    }

    public byte[] Encode()
    {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8))
        {
            writer.Write(Magic);
            writer.Write(m_Ids.Count);
            for (int i = 0; i < m_Ids.Count; ++i)
            {
                writer.Write(m_Ids[i]);
                writer.Write(m_Names[i]);
            }
            writer.Flush();
            return stream.ToArray();
        }
    }

    // Null when the bytes are not a database.
    public static RealSenseFaceDatabase Decode(byte[] buffer)
    {
        if (buffer == null)
        {
            return null;
        }

        try
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8))
            {
                if (!reader.ReadBytes(Magic.Length).AsSpan().SequenceEqual(Magic))
                {
                    return null;
                }

                RealSenseFaceDatabase database = new RealSenseFaceDatabase();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; ++i)
                {
                    int id = reader.ReadInt32();
                    string who = reader.ReadString();
                    if (id <= 0 || database.m_Ids.Contains(id) || database.m_Names.Contains(who))
                    {
                        return null;
                    }
                    database.m_Ids.Add(id);
                    database.m_Names.Add(who);
                }
                return database;
            }
        }
        catch (IOException)
        {
            return null;
        }
        catch (FormatException)
        {
            return null;
        }
    }
}
