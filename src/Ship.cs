using UnityEngine;

public class Ship : MonoBehaviour
{
    /// <summary>
    /// Eases the 0 to 1 progress of a lane change; it may overshoot.
    /// </summary>
    public AnimationCurve LaneChange;
}
