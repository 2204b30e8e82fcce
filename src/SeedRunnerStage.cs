/*
 * Runs a three-lane flight stage. StartStage resets counters, shows the asteroid and mission sets,
 * captures the lane poses, moves the main camera to a marker and starts Co_PlayIntro, which shows
 * dialogue and instruction pages, unpauses face or hand tracking and flies the ship in before
 * starting Co_PlayGame. That loop advances distance each unpaused frame and moves the ship between
 * lanes from head, hand or arrow-key input until the ship is destroyed or the end distance is
 * reached. Co_PlayOutro then wipes the scene, shows summary and dialogue pages and calls EndStage,
 * which stops the coroutines by name, pops overlay pages and restores the camera and scene.
 */
using UnityEngine;
using System.Collections;

public class SeedRunnerStage : Stage
{
    /// <summary>
    /// Distance units added per second of unpaused play; at 10, a 0.02-second frame adds 0.2 to
    /// DistanceTraveled.
    /// </summary>
    public float ShipBaseSpeed = 10.0f;
    /// <summary>
    /// Seconds per lane change and the divisor of move progress; a lane change animates only while
    /// this is above zero.
    /// </summary>
    public float ShipLaneChangeDuration = 0.2f;

    public GameObject AsteroidSet;
    public AudioClip BackgroundMusic;
    public AudioClip LaserSound;
    public AudioClip MoveSound;
    public AudioClip EnterScreenSound;
    public AudioClip MessageSound;
    
    public GameObject CoinPickupFxPrefab;
    public GameObject SeedPickupFxPrefab;
    public GameObject ExplosionFxPrefab;

    public bool UseHeadTracking = true;
    /// <summary>
    /// Hand x thresholds: with width 0.125 and padding 0.033, x above 0.079 picks Top, x below
    /// -0.079 picks Bottom, and x between -0.046 and 0.046 picks Middle; the bands in between keep
    /// the current lane.
    /// </summary>
    public float HandMovementZoneWidth = 0.125f;
    public float HandMovementZonePadding = 0.033f;
    /// <summary>
    /// Each head zone holds (min, max) of the mirrored head x; the gaps from -25 to -15 and from 15
    /// to 25 keep the current lane, and Left, Middle and Right select Top, Middle and Bottom.
    /// </summary>
    public Vector2 HeadZoneLeft = new Vector2( -500.0f, -25f );
    public Vector2 HeadZoneMiddle = new Vector2( -15f, 15f );
    public Vector2 HeadZoneRight = new Vector2( 25.0f, 500f );
    
    private int m_SeedsCollected;
    private int m_CoinsCollected;
    /// <summary>
    /// Checked by Co_PlayGame on each frame; setting ShipDestroyed true ends the run as a failure
    /// unless the end distance was already reached.
    /// </summary>
    private bool m_ShipDestroyed;

    private Ship m_Ship;
    private Transform m_CameraMarker;
    /// <summary>
    /// Main camera pose from before StartStage moved the camera to the marker; EndStage puts it
    /// back.
    /// </summary>
    private Vector3 m_CameraPosSave;
    private Quaternion m_CameraRotSave;

    /// <summary>
    /// Lane poses in the mission set's local space, captured after its Reset; Top uses the left
    /// lane, Middle the center and Bottom the right.
    /// </summary>
    private Vector3 m_LeftLane_Pos;
    private Quaternion m_LeftLane_Rot;
    private Vector3 m_CenterLane_Pos;
    private Quaternion m_CenterLane_Rot;
    private Vector3 m_RightLane_Pos;
    private Quaternion m_RightLane_Rot;

    /// <summary>
    /// Written by Co_TrackGestureFist: true on the frame a fist is seen, then false until the
    /// repeat delay has run out.
    /// </summary>
    private bool m_GestureFist;

    /// <summary>
    /// Seed pickups add to SeedsCollected through this property; StartStage zeroes both counters.
    /// </summary>
    public int SeedsCollected { get { return m_SeedsCollected; } set { m_SeedsCollected = value; } }
    public int CoinsCollected { get { return m_CoinsCollected; } set { m_CoinsCollected = value; } }
    public bool ShipDestroyed { get { return m_ShipDestroyed; } set { m_ShipDestroyed = value; } }

    protected void Awake()
    {
        // Both children must exist under AsteroidSet with exactly these names, or the lookups fail
        // here in Awake.
        m_Ship = AsteroidSet.transform.FindChild("Ship").GetComponent<Ship>();
        m_CameraMarker = AsteroidSet.transform.FindChild( "CameraMarker" );
    }

    protected void Start()
    {
    }

    // Stage override
    public override void StartStage()
    {
        // Base
        base.StartStage();

        // init level vars
        Core.Instance.CurrentMission.DistanceTraveled = 0.0f;
        m_SeedsCollected = 0;
        m_CoinsCollected = 0;

        Core.Instance.GameCamera.transform.rotation = Quaternion.identity;

        AsteroidSet.gameObject.SetActive( true );
        AsteroidSet.transform.localPosition = Vector3.zero;

        Core.Instance.GalaxyFX.SetActive( false );

        Core.Instance.CurrentMission.MissionSet.gameObject.SetActive( true );
        // Reset runs before the lane poses are read, so the captured targets are the reset
        // positions.
        Core.Instance.CurrentMission.MissionSet.Reset();

        m_LeftLane_Pos = Core.Instance.CurrentMission.MissionSet.LeftLane.localPosition;
        m_LeftLane_Rot = Core.Instance.CurrentMission.MissionSet.LeftLane.localRotation;
        m_CenterLane_Pos = Core.Instance.CurrentMission.MissionSet.CenterLane.localPosition;
        m_CenterLane_Rot = Core.Instance.CurrentMission.MissionSet.CenterLane.localRotation;
        m_RightLane_Pos = Core.Instance.CurrentMission.MissionSet.RightLane.localPosition;
        m_RightLane_Rot = Core.Instance.CurrentMission.MissionSet.RightLane.localRotation;
        
        // The HUD progress marker starts at 0, matching the zeroed distance.
        Core.Instance.PageSet.GetPage<HudPage>().SetShipPosition( 0.0f );

        m_CameraPosSave = Camera.main.transform.position;
        m_CameraRotSave = Camera.main.transform.rotation;
        Camera.main.transform.position = m_CameraMarker.position;
        Camera.main.transform.rotation = m_CameraMarker.rotation;

        // Parks the ship at z -20 while the intro pages show; the fly-in later lerps from z -15 to
        // the origin.
        m_Ship.transform.localPosition = new Vector3( 0.0f, 0.0f, -20.0f );

        AudioManager.Instance.Music.PlayUnique( BackgroundMusic, true );

        // start Coroutines
        StartCoroutine( "Co_PlayIntro" );
    }
    public override void EndStage()
    {
        // Tracking is paused before the coroutines stop; Co_PlayOutro sets the same flags, so
        // EndStage leaves the same state whether it is reached from the outro or called mid-run.
        Core.Instance.RealSense.FacePaused = true;
        Core.Instance.RealSense.HandPaused = true;

        // These names must match the string StartCoroutine calls, because only coroutines started
        // by name can be stopped by name.
        StopCoroutine( "Co_PlayIntro" );
        StopCoroutine( "Co_PlayGame" );
        StopCoroutine( "Co_PlayOutro" );
        StopCoroutine( "Co_LookForHand" );
        StopCoroutine( "Co_LookForFace" );
        
        PageSet pageSet = Core.Instance.PageSet;
        Debug.Log("Page == " + pageSet.CurrentPage.gameObject.name);
        // Pops while the top page is one of the stage's overlay pages and stops at the first other
        // page; with a summary over a dialogue, both are popped.
        while ( pageSet.CurrentPage == pageSet.GetPage( "HandWavePage" ) ||
                pageSet.CurrentPage == pageSet.GetPage( "HandRaisePage" ) ||
                pageSet.CurrentPage == pageSet.GetPage( "FaceRecognitionPage" ) ||
                pageSet.CurrentPage == pageSet.GetPage( "HandRecognitionPage" ) ||
                pageSet.CurrentPage == pageSet.GetPage<DialoguePage>() ||
                pageSet.CurrentPage == pageSet.GetPage<FaceWarningPage>() ||
                pageSet.CurrentPage == pageSet.GetPage<HandWarningPage>() ||
                pageSet.CurrentPage == pageSet.GetPage<SeedRunnerSummaryPage>() ||
                pageSet.CurrentPage == pageSet.GetPage<SeedRunnerTotalsPage>() )
        {
            pageSet.Pop();
        }

        // Base teardown runs only after the overlay pages are gone.
        base.EndStage();

        AudioManager.Instance.Stop( BackgroundMusic );

        // Restores the camera pose saved in StartStage.
        Camera.main.transform.position = m_CameraPosSave;
        Camera.main.transform.rotation = m_CameraRotSave;

        Core.Instance.CurrentMission.MissionSet.gameObject.SetActive(false);
        AsteroidSet.gameObject.SetActive(false);
        // The position is reset because the outro slides the set down by 1000 units.
        AsteroidSet.transform.localPosition = Vector3.zero;

        Core.Instance.GalaxyFX.SetActive( true );
    }

    /// <summary>
    /// Pushes the hand warning page after the hand has been missing for HandWarningTimeout seconds
    /// of consecutive eligible frames. lastFrame records the last frame counted. A detected hand,
    /// or a paused or input-disabled frame, breaks the chain, and the next missing frame reloads
    /// the full timeout without subtracting. Example: a timeout of 2 at 60 frames per second pushes
    /// the warning after about 2 seconds of continuous loss.
    /// </summary>
    private IEnumerator Co_LookForHand()
    {
        int lastFrame = -1;
        float timeout = 0.0f;

        while ( true )
        {
            if ( !Core.Instance.Paused && Core.Instance.InputEnabled )
            {
                if ( !Core.Instance.RealSense.HandDetected )
                {
                    if ( lastFrame != Time.frameCount - 1 )
                    {
                        timeout = Core.Instance.HandWarningTimeout;
                        lastFrame = Time.frameCount;
                    }
                    else
                    {
                        timeout -= Time.deltaTime;
                        lastFrame = Time.frameCount;

                        if ( timeout <= 0.0f )
                        {
                            // Resetting lastFrame makes the next missed frame start a fresh full
                            // countdown instead of pushing the page on every frame.
                            lastFrame = -1;
                            timeout = 0.0f;

                            Core.Instance.PageSet.GetPage<HandWarningPage>().Push();
                        }
                    }
                }
            }

            yield return null;
        }
    }
    /// <summary>
    /// Uses the same consecutive-frame countdown as Co_LookForHand, driven by face detection and
    /// FaceWarningTimeout, and ends in a push of the face warning page.
    /// </summary>
    private IEnumerator Co_LookForFace()
    {
        int lastFrame = -1;
        float timeout = 0.0f;

        while( true )
        {
            if ( !Core.Instance.Paused && Core.Instance.InputEnabled )
            {
                if( !Core.Instance.RealSense.FaceDetected )
                {
                    if( lastFrame != Time.frameCount - 1 )
                    {
                        timeout = Core.Instance.FaceWarningTimeout;
                        lastFrame = Time.frameCount;
                    }
                    else
                    {
                        timeout -= Time.deltaTime;
                        lastFrame = Time.frameCount;

                        if ( timeout <= 0.0f )
                        {
                            lastFrame = -1;
                            timeout = 0.0f;


                            Core.Instance.PageSet.GetPage<FaceWarningPage>().Push();
                        }
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Each yield return StartCoroutine waits for that page's enumerator to finish before the next
    /// step, so the dialogue, wave page and recognition page appear one after another.
    /// </summary>
    private IEnumerator Co_PlayIntro()
    {
        int transitionCount = 0;
        PageEventHandler transitionHandler = delegate( Page page )
        {
            ++transitionCount;
        };

        HudPage hudPage = Core.Instance.PageSet.GetPage<HudPage>();
        // The HUD transition is started but not waited on.
        hudPage.SetupSeedRunnerTransition();
        hudPage.TransitionIn();

        // Show diallog
        if ( !Core.Instance.EnableQuickPlay && Core.Instance.CurrentMission.SeedRunnerDialogue.Lines.Length > 0 )
        {
            // Reached only outside quick play when the dialogue has lines; a ShowOnce dialogue
            // plays only until WasShown is set.
            if ( !Core.Instance.CurrentMission.SeedRunnerDialogue.ShowOnce || !Core.Instance.CurrentMission.SeedRunnerDialogue.WasShown )
            {
                DialoguePage dialoguePage = Core.Instance.PageSet.GetPage<DialoguePage>();
                dialoguePage.Dialogue = Core.Instance.CurrentMission.SeedRunnerDialogue;

                yield return StartCoroutine( dialoguePage.ShowPageEnumerator() );

                // Set only after the page enumerator finishes, so stopping the intro earlier
                // leaves the dialogue eligible to show again.
                Core.Instance.CurrentMission.SeedRunnerDialogue.WasShown = true;
            }
        }

        // Show hand wave page
        yield return StartCoroutine( ( ( InstructionsPage ) Core.Instance.PageSet.GetPage( "HandWavePage" ) ).ShowPageEnumerator() );

        // Enable head/hand tracking now that hand gesture page is visible
        if( UseHeadTracking )
        {
            // Tracking for the chosen mode is unpaused only after the wave page has finished; the
            // other tracker's paused flag is left as it was.
            Core.Instance.RealSense.FacePaused = false;
        }
        else
        {
            Core.Instance.RealSense.HandPaused = false;    
        }

        // Show face/hand recognition page
        if ( UseHeadTracking )
        {
            yield return StartCoroutine( ( ( InstructionsPage ) Core.Instance.PageSet.GetPage( "FaceRecognitionPage" ) ).ShowPageEnumerator() );
        }
        else
        {
            yield return StartCoroutine( ( ( InstructionsPage ) Core.Instance.PageSet.GetPage( "HandRecognitionPage" ) ).ShowPageEnumerator() );
        }

        Core.Instance.PageSet.GetPage<FovWarningPage>().StayVisible = true;

        // Fly Ship on to screen
        float shipMoveDuration = 0.5f;
        // Progress t = 1 - left/duration: with 0.5 seconds and 0.1-second frames, t runs 0.2, 0.4,
        // 0.6, 0.8, 1.0; a final overshoot below zero gives t above 1, which Vector3.Lerp clamps
        // to the origin.
        float shipMoveTimeLeft = shipMoveDuration;
        Vector3 shipFrom = new Vector3( 0.0f, 0.0f, -15.0f );
        Vector3 shipTo = new Vector3( 0.0f, 0.0f, 0.0f );

        AudioManager.Instance.FX.Play( EnterScreenSound );

        while ( shipMoveTimeLeft > 0.0f )
        {
            shipMoveTimeLeft -= Time.deltaTime;
            float t = 1.0f - ( shipMoveTimeLeft / shipMoveDuration );

            m_Ship.transform.localPosition = Vector3.Lerp( shipFrom, shipTo, t );

            yield return null;
        }

        // The game loop starts only after the ship reaches the origin, and runs as its own named
        // coroutine so EndStage can stop it.
        StartCoroutine( "Co_PlayGame" );

        yield break;
    }

    /// <summary>
    /// Raises m_GestureFist for single frames: with a fist held, it is true on the first frame,
    /// false for the next 0.75 seconds, then true again. Paused frames neither count down the delay
    /// nor change the flag.
    /// </summary>
    private IEnumerator Co_TrackGestureFist()
    {
        float repeatDelay = 0.75f;
        float nextRepeat = 0.0f;

        while ( true )
        {
            if ( Core.Instance.Paused )
            {
                yield return null;
                continue;
            }

            if ( nextRepeat > 0.0f )
            {
                nextRepeat -= Time.deltaTime;
            }

            if ( CylavelRealSense.Instance.GestureFist && nextRepeat <= 0.0f )
            {
                nextRepeat = repeatDelay;
                m_GestureFist = true;
            }
            else
            {
                m_GestureFist = false;
            }

            yield return null;
        }
    }
    /// <summary>
    /// Does nothing without a prefab; the instance is parented to the mission set and then handed
    /// the target transform through its Explosion component's Spawn.
    /// </summary>
    public void SpawnExplosion( Transform at )
    {
        if ( ExplosionFxPrefab != null )
        {
            GameObject gameObject = (GameObject)GameObject.Instantiate( ExplosionFxPrefab );
            Explosion explosionFx = gameObject.GetComponent<Explosion>();

            gameObject.transform.parent = Core.Instance.CurrentMission.MissionSet.transform;

            explosionFx.Spawn( at );
        }
    }
    /// <summary>
    /// Creates a pickup effect at the world position of at, parented under the mission set; an
    /// instance without a ParticleSystem is destroyed at once. Clear followed by a restarting
    /// Simulate of a tiny step, children included, resets the system to its start before Play.
    /// </summary>
    public void SpawnCoinEffect( Transform at )
    {
        if ( CoinPickupFxPrefab != null )
        {
            GameObject gameObject = (GameObject)GameObject.Instantiate( CoinPickupFxPrefab );
            ParticleSystem particles = gameObject.GetComponent<ParticleSystem>();
            if ( particles != null )
            {
                gameObject.transform.parent = Core.Instance.CurrentMission.MissionSet.transform;
                gameObject.transform.position = at.position;
                gameObject.transform.localScale = Vector3.one;

                particles.Clear();
                particles.Simulate( 0.00001f, true, true );
                particles.Play();
            }
            else
            {
                GameObject.Destroy( gameObject );
            }
        }
    }
    /// <summary>
    /// Uses the same spawn and restart steps as SpawnCoinEffect, with the seed prefab; Seed calls
    /// this on pickup.
    /// </summary>
    public void SpawnSeedEffect( Transform at )
    {
        if ( SeedPickupFxPrefab!= null )
        {
            GameObject gameObject = ( GameObject ) GameObject.Instantiate( SeedPickupFxPrefab );
            ParticleSystem particles = gameObject.GetComponent<ParticleSystem>();
            if ( particles != null )
            {
                gameObject.transform.parent = Core.Instance.CurrentMission.MissionSet.transform;
                gameObject.transform.position = at.position;
                gameObject.transform.localScale = Vector3.one;

                particles.Clear();
                particles.Simulate( 0.00001f, true, true );
                particles.Play();
            }
            else
            {
                GameObject.Destroy( gameObject );
            }
        }
    }

    /// <summary>
    /// On each unpaused frame the loop advances distance, handles cheat keys, picks a lane when no
    /// lane change is running and animates any change in progress; it ends when the ship is
    /// destroyed or DistanceTraveled reaches DistanceToEnd.
    /// </summary>
    private IEnumerator Co_PlayGame()
    {
        // local state
        ShipLocation shipLoc = ShipLocation.Middle;
        float shipMoveTimeLeft = 0.0f;
        Vector3 shipFromPos = Vector3.zero;
        Quaternion shipFromRot = Quaternion.identity;
        float cameraFromX = 0.0f;
        float startingEnergy = Core.Instance.Energy;

        SeedRunnerLevel level = ( SeedRunnerLevel ) Core.Instance.CurrentLevel;
        Mission mission = Core.Instance.CurrentMission;

        // Starts the loss watcher that matches the tracking mode unpaused in the intro.
        if( UseHeadTracking )
        {
            StartCoroutine( "Co_LookForFace" );
        }
        else
        {
            StartCoroutine( "Co_LookForHand" );    
        }

        // The ship collider is enabled only for this loop, so collisions count only during play.
        m_Ship.GetComponent<Collider>().enabled = true;
        m_ShipDestroyed = false;
        
	    while ( !m_ShipDestroyed && mission.DistanceTraveled < mission.DistanceToEnd )
        {
            // A paused frame freezes distance, input and lane animation alike.
            if ( Core.Instance.Paused )
            {
                yield return null;
                continue;
            }

            ////////////////////////////////////////////////////////////////////////////////////////////
            // update distance
            float deltaDistance = Time.deltaTime * ShipBaseSpeed;
            // The HUD marker gets the fraction of the run: 250 traveled of 500 places it at 0.5.
            mission.DistanceTraveled += deltaDistance;
            Core.Instance.PageSet.GetPage<HudPage>().SetShipPosition( mission.DistanceTraveled / mission.DistanceToEnd );
            Core.Instance.CurrentMission.MissionSet.SetDistance( mission.DistanceTraveled );
            
            // listen for end of level.
            if ( Core.Instance.EnableCheats && Input.GetKeyDown( KeyCode.Return ) )
            {
                // Jumps straight to the outro, skipping the collider and meter steps that follow
                // the loop.
                StartCoroutine( "Co_PlayOutro" );
                yield break;
            }
            else if ( Core.Instance.EnableCheats && Input.GetKeyDown( KeyCode.W ) )
            {
                // Distance is set to the end, so the loop exits at its next check as a success.
                mission.DistanceTraveled = mission.DistanceToEnd;
                Core.Instance.PageSet.GetPage<HudPage>().SetShipPosition( 1.0f );
            }
            else if ( Core.Instance.EnableCheats && Input.GetKeyDown( KeyCode.S ) )
            {
                // With Shift held this lowers shields by 5; without Shift it raises them by 5.
                if ( Input.GetKey( KeyCode.LeftShift ) || Input.GetKey( KeyCode.RightShift ) )
                {
                    Core.Instance.ModifyShields( -5 );
                }
                else
                {
                    Core.Instance.ModifyShields( 5 );
                }
            }

            ///////////////////////////////////////////////////////////////////////////////////////////
            // change lane
            if ( shipMoveTimeLeft <= 0.0f )
            {
                // A new lane is chosen only when no lane change is animating, so input during a
                // move is ignored.
                ShipLocation newShipLoc;

                // While RealSense is valid, the tracked position alone picks the lane and arrow
                // keys are not read.
                if ( CylavelRealSense.Instance.IsValid )
                {
                    if( UseHeadTracking )
                    {
                        newShipLoc = shipLoc;

                        if( CylavelRealSense.Instance.HeadPosValid )
                        {
                            Vector3 headPos = CylavelRealSense.Instance.HeadWorldPosition;
                            // Head x is negated before the zone tests: a raw x of 40 becomes -40,
                            // which lies in the left zone and selects Top.
                            headPos.x *= -1.0f;
                            Debug.Log( "HeadPos:  " + headPos );

                            if( headPos.x >= HeadZoneLeft.x && headPos.x <= HeadZoneLeft.y )
                            {
                                newShipLoc = ShipLocation.Top;
                            }
                            else if( headPos.x >= HeadZoneMiddle.x && headPos.x <= HeadZoneMiddle.y )
                            {
                                newShipLoc = ShipLocation.Middle;
                            }
                            else if( headPos.x >= HeadZoneRight.x && headPos.x <= HeadZoneRight.y )
                            {
                                newShipLoc = ShipLocation.Bottom;
                            }
                        }
                    }
                    else
                    {
                        newShipLoc = shipLoc;

                        if ( CylavelRealSense.Instance.HandDetected )
                        {
                            Vector3 handPos = CylavelRealSense.Instance.HandWorldPosition;
                            Debug.Log( "HandPos:  " + handPos );

                            // A position between the zones leaves newShipLoc at the current lane.
                            float halfZoneWidth = HandMovementZoneWidth / 2.0f;
                            float halfZonePadding = HandMovementZonePadding / 2.0f;
                            if( handPos.x > halfZoneWidth + halfZonePadding )
                            {
                                newShipLoc = ShipLocation.Top;
                            }
                            else if( handPos.x < -( halfZoneWidth + halfZonePadding ) )
                            {
                                newShipLoc = ShipLocation.Bottom;
                            }
                            else if( handPos.x > -( halfZoneWidth - halfZonePadding ) && handPos.x < (halfZoneWidth - halfZonePadding ) )
                            {
                                newShipLoc = ShipLocation.Middle;
                            }
                        }
                    }
                }
                else if ( Input.GetKeyDown( KeyCode.LeftArrow ) )
                {
                    // Arrow keys step one lane along the enum order and clamp at the ends, so Left
                    // while in Top stays Top.
                    newShipLoc = (ShipLocation)Mathf.Max((int)ShipLocation.Top, (int)shipLoc - 1);
                }
                else if (Input.GetKeyDown( KeyCode.RightArrow))
                {
                    newShipLoc = (ShipLocation)Mathf.Min((int)ShipLocation.Bottom, (int)shipLoc + 1);
                }
                else
                {
                    newShipLoc = shipLoc;
                }

                // Any change of lane records the ship's current pose as the start of the move and
                // plays the move sound; an unchanged lane starts nothing.
                if ( newShipLoc < shipLoc )
                {
                    shipLoc = newShipLoc;
                    shipMoveTimeLeft = ShipLaneChangeDuration;
                    shipFromPos = m_Ship.transform.localPosition;
                    shipFromRot = m_Ship.transform.localRotation;
                    cameraFromX = Camera.main.transform.localPosition.x;

                    AudioManager.Instance.FX.Play( MoveSound );
                }
                else if ( newShipLoc > shipLoc )
                {
                    shipLoc = newShipLoc;
                    shipMoveTimeLeft = ShipLaneChangeDuration;
                    shipFromPos = m_Ship.transform.localPosition;
                    shipFromRot = m_Ship.transform.localRotation;
                    cameraFromX = Camera.main.transform.localPosition.x;

                    AudioManager.Instance.FX.Play( MoveSound );
                }
            }

            if ( shipMoveTimeLeft > 0.0f )
            {
                shipMoveTimeLeft -= Time.deltaTime;

                Vector3 shipToPos;
                Quaternion shipToRot;

                // Top, Middle and Bottom map to the left, center and right lane poses.
                if ( shipLoc == ShipLocation.Top )
                {
                    shipToPos = m_LeftLane_Pos;
                    shipToRot = m_LeftLane_Rot;
                }
                else if ( shipLoc == ShipLocation.Middle )
                {
                    shipToPos = m_CenterLane_Pos;
                    shipToRot = m_CenterLane_Rot;
                }
                else
                {
                    shipToPos = m_RightLane_Pos;
                    shipToRot = m_RightLane_Rot;
                }
                
                // Linear progress is remapped by the ship's LaneChange curve: with 0.2 seconds and
                // 0.05 left, t is 0.75 before the curve.
                float t = 1.0f - ( shipMoveTimeLeft / ShipLaneChangeDuration );
                t = m_Ship.LaneChange.Evaluate( t );

                m_Ship.transform.localPosition = Vector3.Lerp( shipFromPos, shipToPos, t );
                m_Ship.transform.localRotation = Quaternion.Lerp( shipFromRot, shipToRot, t );
            }
            
            yield return null;
	    }

        // The collider is switched off before the outro so the ship takes no collisions after the
        // run.
        m_Ship.GetComponent<Collider>().enabled = false;

        // The meters are set with zero duration; in RangeMeter this places the indicator at once.
        Core.Instance.CarbsMeter.SetValue( Core.Instance.Carbs, 0.0f );
        Core.Instance.VitaminsMeter.SetValue( Core.Instance.Vitamins, 0.0f );
        Core.Instance.ProteinMeter.SetValue( Core.Instance.Protein, 0.0f );
        Core.Instance.FiberMeter.SetValue( Core.Instance.Fiber, 0.0f );
        Core.Instance.FatMeter.SetValue( Core.Instance.Fat, 0.0f );

        StartCoroutine( "Co_PlayOutro" );

        yield break;
    }

    /// <summary>
    /// Stops the loss watchers and pauses tracking, waits 1 second, slides the scene away, shows
    /// the summary and an outcome dialogue, then calls EndStage.
    /// </summary>
    private IEnumerator Co_PlayOutro()
    {
        StopCoroutine( "Co_LookForHand" );
        StopCoroutine( "Co_LookForFace" );

        Core.Instance.RealSense.FacePaused = true;
        Core.Instance.RealSense.HandPaused = true;

        yield return new WaitForSeconds( 1.0f );

        HudPage hudPage = Core.Instance.PageSet.GetPage<HudPage>();
        hudPage.TransitionOut();

        float wipeDuration = 0.5f;
        float wipeElapsedTime = 0.0f;
        Vector3 setFrom = AsteroidSet.transform.localPosition;
        // Over 0.5 seconds the asteroid set slides 1000 units down while the camera drops to y 0
        // and turns to look 10 units ahead along z at that height.
        Vector3 setTo = setFrom + new Vector3( 0.0f, -1000.0f, 0.0f );
        
        Vector3 cameraFrom = Camera.main.transform.localPosition;
        Vector3 cameraTo = new Vector3( cameraFrom.x, 0.0f, cameraFrom.z );
        
        Vector3 cameraLookFrom = Camera.main.transform.localPosition + Camera.main.transform.forward;
        Vector3 cameraLookTo = new Vector3( cameraTo.x, 0.0f, cameraTo.z + 10.0f );

        // The loop runs until elapsed exceeds the duration, so the last t can be above 1; Lerp
        // clamps it, and the assignments after the loop snap to the exact end pose.
        while( wipeElapsedTime <= wipeDuration )
        {
            wipeElapsedTime += Time.deltaTime;
            float t = wipeElapsedTime / wipeDuration;

            AsteroidSet.transform.localPosition = Vector3.Lerp( setFrom, setTo, t );

            Camera.main.transform.localPosition = Vector3.Lerp( cameraFrom, cameraTo, t );
            Camera.main.transform.LookAt( Vector3.Lerp( cameraLookFrom, cameraLookTo, t ) );

            yield return null;
        }
        
        AsteroidSet.transform.localPosition = setTo;

        Camera.main.transform.localPosition = cameraTo;
        Camera.main.transform.LookAt( cameraLookTo );

        AsteroidSet.gameObject.SetActive( false );
        Core.Instance.GalaxyFX.SetActive( true );

        // Show summary
        int transitionCount = 0;
        PageEventHandler transitionHandler = delegate( Page page )
        {
            ++transitionCount;
        };
        
        SeedRunnerSummaryPage summaryPage = Core.Instance.PageSet.GetPage< SeedRunnerSummaryPage >();
        summaryPage.TransitionInEnd += transitionHandler;
        summaryPage.TransitionOutEnd += transitionHandler;
        summaryPage.Push();

        // Waits until the summary page has fired both its transition-in end and its transition-out
        // end, meaning it was shown and then dismissed, before removing the handlers.
        while ( transitionCount < 2 )
        {
            yield return null;
        }

        summaryPage.TransitionInEnd -= transitionHandler;
        summaryPage.TransitionOutEnd -= transitionHandler;

        // show dialog
        bool missionSuccess = Core.Instance.CurrentMission.DistanceTraveled >= Core.Instance.CurrentMission.DistanceToEnd;

        // Success means the end distance was reached; a destroyed ship short of it, or the Return
        // cheat before the end, counts as failure.
        if ( !Core.Instance.EnableQuickPlay )
        {
            // The success and failure dialogues follow the same quick-play, empty and ShowOnce
            // rules as the intro dialogue.
            if ( missionSuccess )
            {
                if ( Core.Instance.CurrentMission.SeedRunnerSuccessDialogue.Lines.Length > 0 )
                {
                    if ( !Core.Instance.CurrentMission.SeedRunnerSuccessDialogue.ShowOnce || !Core.Instance.CurrentMission.SeedRunnerSuccessDialogue.WasShown )
                    {
                        DialoguePage dialoguePage = Core.Instance.PageSet.GetPage<DialoguePage>();
                        dialoguePage.Dialogue = Core.Instance.CurrentMission.SeedRunnerSuccessDialogue;

                        yield return StartCoroutine( dialoguePage.ShowPageEnumerator() );

                        Core.Instance.CurrentMission.SeedRunnerSuccessDialogue.WasShown = true;
                    }
                }
            }
            else
            {
                if ( Core.Instance.CurrentMission.SeedRunnerFailureDialogue.Lines.Length > 0 )
                {
                    if ( !Core.Instance.CurrentMission.SeedRunnerFailureDialogue.ShowOnce || !Core.Instance.CurrentMission.SeedRunnerFailureDialogue.WasShown )
                    {
                        DialoguePage dialoguePage = Core.Instance.PageSet.GetPage<DialoguePage>();
                        dialoguePage.Dialogue = Core.Instance.CurrentMission.SeedRunnerFailureDialogue;

                        yield return StartCoroutine( dialoguePage.ShowPageEnumerator() );

                        Core.Instance.CurrentMission.SeedRunnerFailureDialogue.WasShown = true;
                    }
                }
            }
        }
        
        // Next Level
        EndStage();

        yield break;
    }

    /// <summary>
    /// The Top, Middle, Bottom order is relied on by the arrow-key clamp arithmetic and by the lane
    /// comparisons.
    /// </summary>
    private enum ShipLocation { Top, Middle, Bottom }
}
