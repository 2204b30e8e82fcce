using UnityEngine;

/// <summary>
/// Raised with the stage that started or ended.
/// </summary>
public delegate void StageEventHandler(Stage stage);

/// <summary>
/// A part of a level. Declares no Awake or Start, so the stages' own are not hidden.
/// </summary>
public class Stage : MonoBehaviour
{
    public event StageEventHandler StageStarted;
    public event StageEventHandler StageEnded;

    /// <summary>
    /// The stage is active when its started event is raised, so overrides can start coroutines.
    /// </summary>
    public virtual void StartStage()
    {
        gameObject.SetActive(true);

        if (StageStarted != null)
        {
            StageStarted(this);
        }
    }

    /// <summary>
    /// A handler may end the level, which ends this stage again from within the event; levels
    /// detach their handlers first, so the second call reaches nobody.
    /// </summary>
    public virtual void EndStage()
    {
        if (StageEnded != null)
        {
            StageEnded(this);
        }
    }

    protected virtual void Update()
    {
    }
}
