/*
 * Wraps native Kinect skeleton functions through P/Invoke, turning their integer return codes into
 * Result values, and adds a managed projection from a skeleton point to depth-image coordinates.
 * Core is a singleton MonoBehaviour that holds the game state: counters, shields, nutrient levels
 * scaled to 0..1 against the active daily target, the user identity kept in an ini file, and the
 * running level. Awake sets Instance, loads the ini and food data and starts RealSense paused.
 * Start then builds the page stack, and OnApplicationQuit writes the ini back. Meters mirror this
 * state through ResetFood, ResetShields and ModifyShields, and the key helpers gate input on the
 * page set.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using UnityEngine;

//-----------------------------------------------------------------------------

namespace CYLAVEL.Kinect
{
  /// <summary>
  /// Static wrapper: call Init before the frame and transform helpers, and call Uninit last.
  /// </summary>
  public class CYLAVELKinect
  {
    /// <summary>
    /// Keeps the status-callback delegate reachable while native code holds a pointer to it.
    /// Allocated in Init and freed in Uninit.
    /// </summary>
    static GCHandle m_GcHandleSd;

    private struct Native
    {
      [DllImport("Kinect10.dll")]
        public static extern int NuiInitialize(NuiInitializeFlags dwFlags);

      [DllImport("Kinect10.dll")]
        public static extern int NuiSkeletonTrackingEnable( System.IntPtr handle, NuiTrackingFlags dwFlags );

      [DllImport("Kinect10.dll")]
        public static extern int NuiSkeletonGetNextFrame( uint dwMillisecondsToWait, ref NuiSkeletonFrame skeletonFrame);
      
      [DllImport("Kinect10.dll")]
        public static extern int NuiTransformSmooth( ref NuiSkeletonFrame skeletonFrame, ref NuiTransformSmoothParameters parameters );

      [DllImport("Kinect10.dll")]
        public static extern void NuiShutdown();

      [DllImport("Kinect10.dll")]
        public static extern void NuiSetDeviceStatusCallback(NuiStatusDelegate d, IntPtr userData);

      [DllImport("Kinect10.dll")]
        public static extern int NuiImageGetColorPixelCoordinatesFromDepthPixel( NuiImageResolution colorResolution,  NuiImageViewArea  viewArea, int depthX, int depthY, 
                                                        ushort depthValue, ref int x, ref int y);

      /// <summary>
      /// Marshalled as a stdcall function pointer when passed to NuiSetDeviceStatusCallback.
      /// </summary>
      [UnmanagedFunctionPointer(CallingConvention.StdCall)]
      public delegate void NuiStatusDelegate(int status,  IntPtr instanceName, IntPtr uniqueDeviceName, IntPtr userData);
    }

    /// <summary>
    /// Codes compared against the signed int results. Each value exceeds int.MaxValue, so the
    /// comparisons below need unchecked casts.
    /// </summary>
    private enum Win32Error : uint
    {
      InvalidOperation = 0x800710DD,
      InvalidArg = 0x80070057,
      OutOfMemory = 0x8007000E,
      Pointer = 0x80004003  //E_POINTER          
    }

    /// <summary>
    /// Only logs the status number; the name pointers and user data are ignored.
    /// </summary>
    public static void StatusCallback(int status,  IntPtr instanceName,  IntPtr uniqueDeviceName, IntPtr userData)
    {
      Debug.Log("Kinect Status: " + status );
    }

    /// <summary>
    /// NuiInitialize always gets depth-with-player-index and skeleton flags; the caller's flags go
    /// only to NuiSkeletonTrackingEnable. Any nonzero result from NuiInitialize gives
    /// UnspecifiedError. Exceptions, such as the DLL failing to load, are logged and also give
    /// UnspecifiedError.
    /// </summary>
    public static Result Init(NuiTrackingFlags flags)
    {
      try
      {
        Native.NuiStatusDelegate d = StatusCallback;

        // Allocated before the delegate is handed to native code, so the delegate is not collected
        // once the local d goes out of scope after Init returns.
        m_GcHandleSd = GCHandle.Alloc( d );
        Native.NuiSetDeviceStatusCallback(d, IntPtr.Zero);

        int hr = Native.NuiInitialize( NuiInitializeFlags.UsesDepthAndPlayerIndex | NuiInitializeFlags.UsesSkeleton );


        if (hr != 0)
        {
          return Result.UnspecifiedError;
        }

        hr = Native.NuiSkeletonTrackingEnable( IntPtr.Zero,flags );

        if (hr != 0)
        {
          // Only three tracking-enable failures get their own Result; any other nonzero code falls
          // through to UnspecifiedError.
          if (hr == unchecked ((int)Win32Error.InvalidOperation))
          {
            return Result.NotInitialized;
          }
          
          if (hr == unchecked ((int)Win32Error.InvalidArg))
          {
            return Result.InvalidArg;
          }

          if (hr == unchecked ((int)Win32Error.OutOfMemory))
          {
            return Result.OutOfMemory;
          }
  
          return Result.UnspecifiedError;
        }

        return Result.NoError;
      }
      catch(Exception e)
      {
        Debug.Log( "CYLAVELKinect.Init Exception: " + e.Message );
       return Result.UnspecifiedError;
      }

    }


    /// <summary>
    /// Shuts the sensor down before freeing the handle, so native code stops using the callback
    /// before the delegate can be collected.
    /// </summary>
    public static void Uninit()
    {
      Native.NuiShutdown();
      m_GcHandleSd.Free();
    }

    /// <summary>
    /// The frame is zeroed first, so the out parameter is assigned even on failure. Any nonzero
    /// native result is reported as InvalidArg.
    /// </summary>
    public static Result NuiSkeletonGetNextFrame( uint waitTime, out NuiSkeletonFrame skeletonFrame)
    {
      skeletonFrame = new NuiSkeletonFrame();

      int hr = Native.NuiSkeletonGetNextFrame( waitTime, ref skeletonFrame);

      if(hr != 0)
      {
        return Result.InvalidArg;
      }

      return Result.NoError;
    }

    /// <summary>
    /// The parameters are copied by value and then passed by ref to native code, so the caller's
    /// copy is never changed. The frame is smoothed in place.
    /// </summary>
    public static Result NuiTransformSmooth( ref NuiSkeletonFrame skeletonFrame, NuiTransformSmoothParameters parameters )
    {

      int hr = Native.NuiTransformSmooth(ref skeletonFrame, ref parameters);

      if(hr != 0)
      {
        return Result.UnspecifiedError;
      }

      return Result.NoError;

    }

    // emulate NuiTransformSkeletonToDepthImage()
    public static void NuiTransformSkeletonToDepthImage( Vector4 point, out int x, out int y, out ushort depth)
    {
      x = y = 0;
      depth = 0;

      // Points with Z at or below Single.Epsilon leave x, y and depth at zero. The w/320 and h/240
      // factors are 1 for the fixed 320x240 size.
      if(point.Z > Single.Epsilon)
      {
        int w = 320;
        int h = 240;
      
        // Adding 0.5 before the int cast rounds positive results to the nearest pixel, and Y is
        // subtracted so that positive Y moves up the image. Example: (0.1, 0.2, 2.0) gives x = 160
        // + 14.28 + 0.5 → 174 and y = 120 − 28.56 + 0.5 → 91.
        x = (int) (w / 2 + point.X * (w / 320.0f) * 285.63f / point.Z + 0.5f);
        y = (int) (h / 2 - point.Y * (h / 240.0f) * 285.63f / point.Z + 0.5f);

        // Metres become millimetres shifted left three bits, leaving the low three bits zero.
        // Example: Z = 2.0 gives 2000 << 3 = 16000.
        depth = (ushort)((int)(point.Z*1000.0f) << 3);
      }
    }


    /// <summary>
    /// Outputs start at zero. InvalidArg and E_POINTER get their own Results, and any other nonzero
    /// code is reported as NotInitialized.
    /// </summary>
    public static Result NuiImageGetColorPixelCoordinatesFromDepthPixel( NuiImageResolution colorResolution, NuiImageViewArea  viewArea, int depthX, int depthY, 
      ushort depthValue, out int x, out int y)
    {

      x = y = 0;
      int hr = Native.NuiImageGetColorPixelCoordinatesFromDepthPixel( colorResolution, viewArea, depthX, depthY, depthValue, ref x, ref y); 

      if(hr != 0)
      {
        if (hr == unchecked ((int)Win32Error.InvalidArg))
        {
          return Result.InvalidArg;
        }

        if (hr == unchecked ((int)Win32Error.Pointer))
        {
          return Result.NullPointer;
        }
        
        return Result.NotInitialized;
      }

      return Result.NoError;
    }
  }
}

//-----------------------------------------------------------------------------

public class Core : MonoBehaviour
{
  /// <summary>
  /// Appended to DataPath for both loading and saving.
  /// </summary>
  private const string IniFileName = "AlienHealth2.ini";

  /// <summary>
  /// Assigned in Awake; other scripts reach the game state through it.
  /// </summary>
  [HideInInspector]
  public static Core Instance;

  public Camera GameCamera;
  public PageSet PageSet;
  public FoodData FoodData;

  public List<Level> Levels = new List<Level>();

  public Alien Alien;
  public Nutrients NutrientsLeft;
  public Nutrients NutrientsRight;

  public FoodInfo FoodInfoLeft;
  public FoodInfo FoodInfoRight;
  public FoodButton FoodButtonLeft;
  public FoodButton FoodButtonRight;
  public Transform EatFoodAttach;

  public Meter EnergyMeter;
  public Meter ReservesMeter;
  public RangeMeter CarbsMeter;
  public RangeMeter VitaminsMeter;
  public RangeMeter ProteinMeter;
  public RangeMeter FiberMeter;
  public RangeMeter FatMeter;
  public FitnessMeter FitnessMeter;
  public ShieldMeter ShieldMeter;

  public GameObject GalaxyFX;
  public CylavelRealSense RealSense;
  public bool EnableDebugging = false;
  public bool EnableQuickPlay = false;
  public bool EnableCheats = false;

  public List<Star> Stars = new List<Star>();

  public float FaceWarningTimeout = 2.0f;
  public float HandWarningTimeout = 2.0f;

  /// <summary>
  /// Holds the "Users" section. It is loaded in Awake and written only by Save.
  /// </summary>
  IniFile m_IniFile = new IniFile();

  /// <summary>
  /// Shields is read-only from outside; change it through ResetShields and ModifyShields so the
  /// meter stays in step.
  /// </summary>
  int m_Seeds = 0;
  int m_Coins = 0;
  int m_Shields = 0;

  /// <summary>
  /// Energy and Reserves are clamped to 0..1 by their setters.
  /// </summary>
  float m_Energy = 0.0f;
  float m_Reserves = 0.0f;
  /// <summary>
  /// Each nutrient is a fraction of that nutrient's Maximum in the active daily target, kept in
  /// 0..1.
  /// </summary>
  float m_Carbs = 0.0f;
  float m_Vitamins = 0.0f;
  float m_Protein = 0.0f;
  float m_Fiber = 0.0f;
  float m_Fat = 0.0f;

  string m_UserName;
  /// <summary>
  /// −1 means no active user, as set by ClearUser.
  /// </summary>
  int m_UserId;

  bool m_Paused = false;
  Level m_CurrentLevel;
  Mission m_CurrentMission;

  public IniFile IniFile
  { get { return m_IniFile; } }

  public Mission CurrentMission
  {
    get { return m_CurrentMission;  }
    set { m_CurrentMission = value; }
  }

  /// <summary>
  /// In the editor this is empty, so the ini path is relative. Otherwise it is a folder under
  /// ApplicationData with a trailing slash, so the file name can be appended directly.
  /// </summary>
  public string DataPath
  {
    get
    {
      if (Application.isEditor)
        return String.Empty;

      return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Alien Health 2 for RealSense/";
    }
  }

  /// <summary>
  /// Instance is set first so later steps can use Core.Instance. The folder is created before the
  /// ini is loaded, and failures in either step are swallowed or logged, so the game can start with
  /// an empty ini.
  /// </summary>
  void Awake()
  {
    Instance = this;

    Application.targetFrameRate = 300;

    try { Directory.CreateDirectory(DataPath); } catch {}

    try { m_IniFile.Load(DataPath + IniFileName); } 
    catch(Exception) { Debug.Log("Failed to load:  " + DataPath + IniFileName); }

    FoodData.Load();

    ClearUser();

    RealSense.Init();
    RealSense.HandPaused = true;
    RealSense.FacePaused = true;

    // Outside the editor, debugging and quick play are forced off whatever the inspector says;
    // EnableCheats is left as set.
    if (!Application.isEditor)
    {
      EnableDebugging = false;
      EnableQuickPlay = false;
    }

    // disable slab
    transform.Find("/Core/Set/Asteroid Set").gameObject.SetActive(false);
  }

  void OnApplicationQuit()
  {
    Debug.Log("Core.OnApplicationQuit()");
    Save();
  }
    
  void Start()
  {
    PageSet.Init();
    LoadUI();
  }

  public void Save()
  {
    string path = DataPath + IniFileName;

    m_IniFile.Save(path);

    Debug.Log("Saved Ini:  " + path);
  }

  /// <summary>
  /// Setting the current value again does nothing. A timeScale of 0 freezes time-scaled updates and
  /// WaitForSeconds.
  /// </summary>
  public bool Paused
  {
    get { return m_Paused; }
    set
    {
      if (m_Paused == value) return;

      m_Paused = value;
      Time.timeScale = m_Paused ? 0.0f : 1.0f;
    }
  }

  public Level CurrentLevel
  { get { return m_CurrentLevel; } }

  public int Seeds
  {
    get { return m_Seeds; }
    set { m_Seeds = value; }
  }

  public int Coins
  {
    get { return m_Coins; }
    set { m_Coins = value; }
  }

  public int Shields
  {
    get { return m_Shields; }
  }

  /// <summary>
  /// Locks every mission of every star and clears its dialogue flags, then unlocks the first
  /// mission of each star and flags it for attention. A star with no missions stays fully locked.
  /// </summary>
  public void ResetMissions()
  {
    foreach(Star star in Stars)
    {
      foreach(Mission mission in star.PlanetarySystem.Missions)
      {
        mission.Locked = true;
        mission.Attention = false;

        mission.EatFoodDialogue.WasShown = false;
        mission.SeedRunnerDialogue.WasShown = false;
        mission.SeedRunnerFailureDialogue.WasShown = false;
        mission.SeedRunnerSuccessDialogue.WasShown = false;
      }

      Mission foundMission = star.PlanetarySystem.Missions.FirstOrDefault();

      if(foundMission != null)
      {
        foundMission.Locked = false;
        foundMission.Attention = true;
      }

    }

  }

  /// <summary>
  /// Food data is reloaded only in debugging mode. The "default" target must be activated before
  /// its ranges are read for the five meters, and the meters then show zero.
  /// </summary>
  public void ResetFood()
  {
    // reset the json data here..
    if(EnableDebugging)
      Core.Instance.FoodData.Load();

    Carbs = 0.0f;
    Vitamins = 0.0f;
    Protein = 0.0f;
    Fiber = 0.0f;
    Fat = 0.0f;

    FoodData.SetActiveDailyTarget( "default");
    FoodData.DailyTarget target = FoodData.ActiveDailyTarget;

    CarbsMeter.SetRange    (target.Carbs.Low,    target.Carbs.Target,    target.Carbs.High,    target.Carbs.Maximum);
    VitaminsMeter.SetRange(target.Vitamins.Low, target.Vitamins.Target, target.Vitamins.High, target.Vitamins.Maximum);
    ProteinMeter.SetRange (target.Protein.Low,  target.Protein.Target,  target.Protein.High,  target.Protein.Maximum);
    FiberMeter.SetRange   (target.Fiber.Low,    target.Fiber.Target,    target.Fiber.High,    target.Fiber.Maximum);
    FatMeter.SetRange     (target.Fat.Low,      target.Fat.Target,      target.Fat.High,      target.Fat.Maximum);

    CarbsMeter.SetValue(Carbs, 0.0f);
    VitaminsMeter.SetValue(Vitamins, 0.0f);
    ProteinMeter.SetValue(Protein, 0.0f);
    FiberMeter.SetValue(Fiber, 0.0f);
    FatMeter.SetValue(Fat, 0.0f);
  }

  public void ResetShields()
  {
    m_Shields = 0;
    ShieldMeter.Reset(m_Shields);
  }

  /// <summary>
  /// Adds the delta, which may be negative, with no clamp. The meter gets both the new total and
  /// the delta.
  /// </summary>
  public void ModifyShields(int deltaValue)
  {
    m_Shields += deltaValue;
    ShieldMeter.ModifyValue(m_Shields, deltaValue);
  }

  public float Energy
  {
    get { return m_Energy; }
    set { m_Energy = Mathf.Clamp(value, 0.0f, 1.0f); }
  }

  public float Reserves
  {
    get { return m_Reserves; }
    set { m_Reserves = Mathf.Clamp(value, 0.0f, 1.0f); }
  }

  /// <summary>
  /// Counts nutrients inside their [LowNorm, HighNorm] range, bounds inclusive, giving 0 to 5.
  /// </summary>
  public int FitnessLevel
  {
    get 
    {
      FoodData.DailyTarget data = Instance.FoodData.ActiveDailyTarget;
      int result = 0;

      if(m_Carbs    >= data.Carbs.LowNorm    && m_Carbs    <= data.Carbs.HighNorm   ) result++;
      if(m_Vitamins >= data.Vitamins.LowNorm && m_Vitamins <= data.Vitamins.HighNorm) result++;
      if(m_Protein  >= data.Protein.LowNorm  && m_Protein  <= data.Protein.HighNorm ) result++;
      if(m_Fiber    >= data.Fiber.LowNorm    && m_Fiber    <= data.Fiber.HighNorm   ) result++;
      if(m_Fat      >= data.Fat.LowNorm      && m_Fat      <= data.Fat.HighNorm     ) result++;

      return result;
    }
  }

  /// <summary>
  /// Example: three nutrients in range give 3 / 5 = 0.6.
  /// </summary>
  public float Fitness
  { get { return FitnessLevel / 5.0f; } }

  public bool Overeaten
  {
    get
    {
      FoodData.DailyTarget data = Instance.FoodData.ActiveDailyTarget;

      // True only when all five nutrients exceed HighNorm; a single nutrient at or below its bound
      // gives false.
      if(m_Carbs    > data.Carbs.HighNorm    && 
         m_Vitamins > data.Vitamins.HighNorm && 
         m_Protein  > data.Protein.HighNorm  && 
         m_Fiber    > data.Fiber.HighNorm    && 
         m_Fat      > data.Fat.HighNorm      )
        return true;

      return false;
    }
  }

  public float Carbs
  {
    get { return m_Carbs; }
    set { m_Carbs = Mathf.Clamp(value, 0.0f, 1.0f); }
  }

  public float Vitamins
  {
    get { return m_Vitamins; }
    set { m_Vitamins = Mathf.Clamp(value, 0.0f, 1.0f); }
  }

  public float Protein
  {
    get { return m_Protein; }
    set { m_Protein = Mathf.Clamp(value, 0.0f, 1.0f); }
  }

  public float Fiber
  {
    get { return m_Fiber; }
    set { m_Fiber = Mathf.Clamp(value, 0.0f, 1.0f); }
  }

  public float Fat
  {
    get { return m_Fat; }
    set { m_Fat = Mathf.Clamp(value, 0.0f, 1.0f); }
  }

  /// <summary>
  /// Each amount is divided by its target Maximum before the sum is clamped. Example: Carbs 30 with
  /// Maximum 300 adds 0.1, so 0.95 becomes 1.05 and is clamped to 1.
  /// </summary>
  public void AddFood(Food food)
  {
    FoodData.DailyTarget target = Instance.FoodData.ActiveDailyTarget;

    m_Carbs    += food.Carbs    / target.Carbs.Maximum;
    m_Vitamins += food.Vitamins / target.Vitamins.Maximum;
    m_Protein  += food.Protein  / target.Protein.Maximum;
    m_Fiber    += food.Fiber    / target.Fiber.Maximum;
    m_Fat      += food.Fat      / target.Fat.Maximum;

    m_Carbs    = Mathf.Clamp(m_Carbs,    0.0f, 1.0f);
    m_Vitamins = Mathf.Clamp(m_Vitamins, 0.0f, 1.0f);
    m_Protein  = Mathf.Clamp(m_Protein,  0.0f, 1.0f);
    m_Fiber    = Mathf.Clamp(m_Fiber,    0.0f, 1.0f);
    m_Fat      = Mathf.Clamp(m_Fat,      0.0f, 1.0f);
  }

  public string UserName
  { get { return m_UserName; } }

  public int UserId
  { get { return m_UserId; } }

  /// <summary>
  /// Users are stored under "User_&lt;id&gt;" keys in the "Users" section.
  /// </summary>
  public bool UserExists(int userId)
  {
    return m_IniFile.Exists("Users", "User_" + userId);
  }

  /// <summary>
  /// Empty names and negative ids are ignored. The cached name changes only when the id is the
  /// active user.
  /// </summary>
  public void ConfigureUser(int userId, string userName)
  {
    if(String.IsNullOrEmpty(userName) || userId < 0)
      return;

    Debug.Log(string.Format("RegisterUser: {0}, {1}", userId, userName));

    IniFile.Set("Users", "User_" + userId, userName);

    if(userId == m_UserId)
      m_UserName = userName;
  }

  /// <summary>
  /// A negative id leaves the current user unchanged. An id with no stored name is still activated,
  /// under "Unknown Player".
  /// </summary>
  public void SetActiveUser(int userId)
  {

    if(userId < 0)
      return;

    string userName = IniFile.Get("Users", "User_" + userId);

    Debug.Log(string.Format("ActivateUser: {0}, {1}", userName, userId));

    m_UserId = userId;
    m_UserName = String.IsNullOrEmpty(userName) ? "Unknown Player" : userName;
  }

  public void ClearUser()
  {
    m_UserName = null;
    m_UserId = -1;
  }
    
  /// <summary>
  /// Ends any running level and empties the page stack. It then shows the title page if RealSense
  /// is valid or debugging is on, and the missing-device page otherwise.
  /// </summary>
  public void LoadUI()
  {
    UnloadLevel();

    PageSet.PopAll();

    if(CylavelRealSense.Instance.IsValid || Core.Instance.EnableDebugging)
      PageSet.Push(PageSet.GetPage<TitlePage>());
    else
      PageSet.Push(PageSet.GetPage<RealsenseMissingPage>());
  }

  /// <summary>
  /// The previous level is unloaded first, so if no entry is a T (subclasses match) CurrentLevel
  /// stays null. Only the first match in list order is started.
  /// </summary>
  public void LoadLevel<T>()
    where T : Level
  {
    UnloadLevel();

    foreach(Level level in Levels)
    {
      if(level is T)
      {
        m_CurrentLevel = level;
        break;
      }
    }
    
    if(m_CurrentLevel != null)
      m_CurrentLevel.StartLevel();
  }

  public void UnloadLevel()
  {
    if(m_CurrentLevel != null)
      m_CurrentLevel.EndLevel();

    m_CurrentLevel = null;
  }

  /// <summary>
  /// Run from the inspector context menu; it rebuilds the list from child components, inactive ones
  /// included.
  /// </summary>
  [ContextMenu("Repopulate Levels")]
  public void RepopulateLevels()
  {
    Levels.Clear();

    foreach(Level level in GetComponentsInChildren(typeof(Level), true))
      Levels.Add(level);
  }

  public bool InputEnabled
  {
    get { return PageSet.InputEnabled; }
    set { PageSet.InputEnabled = value; }
  }
    
  /// <summary>
  /// These key helpers return false whenever page input is disabled, whatever the keyboard state.
  /// </summary>
  public bool GetKeyDown(KeyCode keyCode)
  {
    return InputEnabled && Input.GetKeyDown(keyCode);
  }

  public bool GetKey(KeyCode keyCode)
  {
    return InputEnabled && Input.GetKey(keyCode);
  }

  public bool GetKeyUp(KeyCode keyCode)
  {
    return InputEnabled && Input.GetKeyUp(keyCode);
  }
}
