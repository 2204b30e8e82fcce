using UnityEngine;

/// <summary>
/// A mark to move to and the seconds the move takes.
/// </summary>
public class TransitionTransform
{
    public Transform Mark;
    public float Duration;

    public TransitionTransform(Transform mark, float duration)
    {
        Mark = mark;
        Duration = duration;
    }
}
