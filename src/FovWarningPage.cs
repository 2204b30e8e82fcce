/*
 * Shows a head-position warning overlay driven by the RealSense face tracker. Each frame Update
 * hides it while the game or face tracking is paused; otherwise it turns the tracked head position
 * into horizontal and vertical angles, places and scales a user icon inside the background, and
 * raises the first warning that applies: horizontal offset, vertical offset, too close, too far.
 * When the head is lost, a grace delay passes before a face-not-found message appears. Unless
 * StayVisible is set, the overlay shows only while a warning is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class FovWarningPage : TransitionPage
{
    public Image Background;
    public Image User;
    public Text Text;
    public Text Details;
    /// <summary>
    /// This field hides the UnityEngine.Debug class inside this class, which is why the logging
    /// below spells out UnityEngine.Debug.Log.
    /// </summary>
    public Text Debug;

    public Image WarningHighlight;

    public Sprite UserFovOk;
    public Sprite UserFovWarning;
    public Sprite UserFovError;

    public Transform Missing;
    public Transform MoveForward;
    public Transform MoveBack;
    public Transform MoveLeft;
    public Transform MoveRight;
    public Transform MoveUp;
    public Transform MoveDown;

    /// <summary>
    /// Head position components are divided by this, so the default -1 on x mirrors left and right.
    /// </summary>
    public Vector3 WorldScale = new Vector3(-1, 1, 1);

    /// <summary>
    /// FovBounds and FovThreshold are full angles in degrees and the checks use half of each, so
    /// the default horizontal threshold of 20 warns at 10 degrees off centre. DistanceThreshold
    /// holds the near and far z limits.
    /// </summary>
    public Vector2 FovBounds = new Vector2(30, 25);
    public Vector2 FovThreshold = new Vector2(20, 15);
    public Vector2 DistanceThreshold = new Vector2(500, 1000);

    public float ShowMissingDelay = 0.5f;

    public bool ShowDebug;
    public bool StayVisible;

    /// <summary>
    /// Counts down while no head position is available; starting at 0 means a face missing from the
    /// first frame is reported at once.
    /// </summary>
    private float m_ShowMissingDelayRemaining = 0;


    /// <summary>
    /// Only the background and user icon are toggled; hiding also clears the debug text and every
    /// warning indicator.
    /// </summary>
    private void SetVisible(bool visible)
    {
        Background.gameObject.SetActive(visible);
        User.gameObject.SetActive(visible);

        if(!visible)
        {
            Debug.text = string.Empty;
            ResetWarning();
        }
    }

    /// <summary>
    /// Returns all indicators to neutral so each frame turns on at most one arrow.
    /// </summary>
    private void ResetWarning()
    {
        Text.text = string.Empty;
        Details.text = string.Empty;
        if(WarningHighlight != null)
        {
            WarningHighlight.color = Color.white;
        }
        User.sprite = UserFovOk;
        User.color = Color.green;
        Missing.gameObject.SetActive(false);
        MoveLeft.gameObject.SetActive(false);
        MoveRight.gameObject.SetActive(false); 
        MoveForward.gameObject.SetActive(false); 
        MoveBack.gameObject.SetActive(false); 
        MoveUp.gameObject.SetActive(false); 
        MoveDown.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        SetVisible(false);
    }

    protected override void Update()
    {
        base.Update();

        // When tracking is neither paused nor valid nothing is changed, and the previous frame's
        // display stays.
        if(Core.Instance.Paused || CylavelRealSense.Instance.FacePaused)
        {
            SetVisible(false);
        }
        else if(CylavelRealSense.Instance.IsValid && !CylavelRealSense.Instance.FacePaused)
        {
            if(StayVisible)
            {
                SetVisible(true);
            }

            Vector3 pos = CylavelRealSense.Instance.HeadWorldPosition;
            Vector3 ang = CylavelRealSense.Instance.FaceEulerAngles;
            pos.x = pos.x / WorldScale.x;
            pos.y = pos.y / WorldScale.y;
            pos.z = pos.z / WorldScale.z;

            Vector2 colorFov = CylavelRealSense.Instance.FovColor;
            Vector2 depthFov = CylavelRealSense.Instance.FovDepth;
            // Angles in degrees from straight ahead, e.g. x 100 at z 500 gives atan(0.2), about
            // 11.3 degrees.
            Vector2 fov = new Vector2(Mathf.Atan(pos.x / pos.z) * Mathf.Rad2Deg, Mathf.Atan(pos.y / pos.z) * Mathf.Rad2Deg);

            bool isVisible = false;

            if(ShowDebug && Core.Instance.EnableDebugging)
            {
                string text = string.Empty;

                if(CylavelRealSense.Instance.HeadPosValid)
                {
                    text += string.Format("Face Pos: {0:0.00}, {1:0.00}, {2:0.00}\n", pos.x, pos.y, pos.z);
                }
                else
                {
                    text += "Face Pos:  None\n";
                }

                if(CylavelRealSense.Instance.FaceAnglesValid)
                {
                    text += string.Format("Face Angle: {0:0.0}, {1:0.0}, {2:0.0}\n", ang.x, ang.y, ang.z);
                }
                else
                {
                    text += "Face Angle:  None\n";
                }

                text += string.Format("Face Fov: {0:0.0}, {1:0.0}\n", fov.x, fov.y);
                text += string.Format("Color Fov: {0:0.0}, {1:0.0}\n", colorFov.x, colorFov.y);
                text += string.Format("Depth Fov: {0:0.0}, {1:0.0}\n", depthFov.x, depthFov.y);
                
                if(CylavelRealSense.Instance.BlobPosValid)
                {
                    Vector3 center = CylavelRealSense.Instance.BlobPosCenter;
                    Vector3 closest = CylavelRealSense.Instance.BlobPosClosest;
                    text += string.Format("Blob Center: {0:0.00}, {1:0.00}, {2:0.00}\n", center.x, center.y, center.z);
                    text += string.Format("Blob Closest: {0:0.00}, {1:0.00}, {2:0.00}\n", closest.x, closest.y, closest.z);
                }
                else
                {
                    // Without a blob reading, the head position fills both blob lines.
                    text += string.Format("Blob Center: {0:0.00}, {1:0.00}, {2:0.00}\n", pos.x, pos.y, pos.z);
                    text += string.Format("Blob Closest: {0:0.00}, {1:0.00}, {2:0.00}\n", pos.x, pos.y, pos.z);
                }

                Debug.text = text;


            }
            else
            {
                Debug.text = string.Empty;
            }

            if(CylavelRealSense.Instance.HeadPosValid)
            {
                Vector3 pt = new Vector3();

                // The usable angle is the smallest of the colour, depth and FovBounds limits, and
                // at half that angle the icon touches the background edge. Example: background 400
                // wide, icon 100, fov.x 11.3 and limit 30 give 150 × 11.3 / 15, about 113.
                Vector2 fovMax = new Vector2();
                fovMax.x = Mathf.Min(colorFov.x, depthFov.x, FovBounds.x);
                fovMax.y = Mathf.Min(colorFov.y, depthFov.y, FovBounds.y);
                pt.x = (Background.rectTransform.rect.width - User.rectTransform.rect.width) * 0.5f * (fov.x / (fovMax.x * 0.5f));
                pt.y = (Background.rectTransform.rect.height - User.rectTransform.rect.height) * 0.5f * (fov.y / (fovMax.y * 0.5f));

                User.transform.localPosition = pt;

                // Scale falls linearly from 1 at the near threshold to 0.5 at the far one, e.g. z
                // 750 with the defaults gives 0.75, and keeps extrapolating outside that range.
                float scale = 1.0f - 0.5f * (pos.z - DistanceThreshold.x) / (DistanceThreshold.y - DistanceThreshold.x);
                User.transform.localScale = new Vector3(scale, scale, scale);

                ResetWarning();

                // Checks run in priority order and stop at the first hit, so a head that is both
                // off-centre and too far gets only the horizontal warning.
                if(Mathf.Abs(fov.x) >= FovThreshold.x * 0.5f)
                {
                    isVisible = true;
                    if(WarningHighlight != null)
                    {
                        WarningHighlight.color = Color.red;
                    }

                    // Negative horizontal angles ask for Move Right and positive ones for Move
                    // Left; below, negative vertical angles ask for Move Up.
                    if(fov.x < 0)
                    {
                        MoveRight.gameObject.SetActive(true);
                        Text.text = "Move Right";
                        Details.text = "Move your head to the right.";
                    }
                    else
                    {
                        MoveLeft.gameObject.SetActive(true);
                        Text.text = "Move Left";
                        Details.text = "Move your head to the left.";
                    }
                }
                else if(Mathf.Abs(fov.y) >= FovThreshold.y * 0.5f)
                {
                    isVisible = true;
                    if(WarningHighlight != null)
                    {
                        WarningHighlight.color = Color.red;
                    }

                    if(fov.y < 0)
                    {
                        MoveUp.gameObject.SetActive(true);
                        Text.text = "Move Up";
                        Details.text = "Move your head up higher.";
                    }
                    else
                    {
                        MoveDown.gameObject.SetActive(true);
                        Text.text = "Move Down";
                        Details.text = "Move your head down lower.";
                    }
                }
                else if(pos.z <= DistanceThreshold.x)
                {
                    isVisible = true;
                    if(WarningHighlight != null)
                    {
                        WarningHighlight.color = Color.red;
                    }
                    MoveBack.gameObject.SetActive(true);
                    Text.text = "Move Away";
                    Details.text = "Move your head away from the camera.";
                }
                else if(pos.z >= DistanceThreshold.y)
                {
                    isVisible = true;
                    if(WarningHighlight != null)
                    {
                        WarningHighlight.color = Color.red;
                    }
                    MoveForward.gameObject.SetActive(true);
                    Text.text = "Move Closer";
                    Details.text = "Move your head closer to the camera.";
                }

                if(isVisible)
                {
                    User.sprite = UserFovWarning;
                    User.color = Color.yellow;
                }

                // Without StayVisible the overlay appears only while a warning is raised.
                if(!StayVisible)
                {
                    SetVisible(isVisible);
                }

                // A valid head restarts the grace period for the next time it is lost.
                m_ShowMissingDelayRemaining = ShowMissingDelay;
            }
            else
            {
                // The message waits until ShowMissingDelay seconds pass without a head position,
                // then forces the overlay visible regardless of StayVisible.
                m_ShowMissingDelayRemaining -= Time.deltaTime;
                if(m_ShowMissingDelayRemaining < 0)
                {
                    ResetWarning();
                    if(WarningHighlight != null)
                    {
                        WarningHighlight.color = Color.red;
                    }
                    Missing.gameObject.SetActive(true);
                    Text.text = "Face not found";
                    Details.text = "The RealSense camera does not see your face.  Please move back in front of the RealSense camera.";
                    SetVisible(true);
                    User.sprite = UserFovError;
                    User.color = Color.red;
                }
                else
                {
                    UnityEngine.Debug.Log(string.Format("Face Not Found:  Waiting for {0}", m_ShowMissingDelayRemaining));
                }
            }
        }
    }
}
