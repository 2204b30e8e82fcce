/*
 * Base MonoBehaviour for a minigame that holds at most one running Level and exposes a pause flag
 * with a change event. Subclasses override the empty virtual hooks.
 */
using System;
using UnityEngine;

public class Minigame : MonoBehaviour
{
    [HideInInspector]
    public event MinigameEventHandler PauseStateChanged;

    public event MinigameEventHandler MinigameStarted;
    public event MinigameEventHandler MinigameEnded;

    // Properties

    public Boolean Running
    {
        get
        {
            // Running follows whether the GameObject is active in the hierarchy, not any flag of
            // its own.
            return gameObject.activeInHierarchy;
        }
    }

    public Boolean Paused
    {
        get 
        { 
            return m_Paused; 
        }
        set 
        { 
            // The event fires only on an actual change, so setting the same value twice raises it
            // once.
            if (value != m_Paused)
            {
                m_Paused = value;
                if (PauseStateChanged != null)
                {
                    PauseStateChanged(this);
                }
            }
        }
    }

    public Level CurrentLevel
    {
        get
        {
            return m_CurrentLevel;
        }
    }

    // Instance Variables

    Level m_CurrentLevel;
    Boolean m_Paused =false ;

    // Member Functions

    public virtual void Init()
    {
    }

    public virtual void Uninit()
    {
    }

    public virtual void StartLevel(Level level)
    {
        // Any current level is ended before the new one starts. level must not be null, since it
        // is used right away.
        this.EndLevel();

        m_CurrentLevel = level;
        m_CurrentLevel.StartLevel();
    }

    public virtual void EndLevel()
    {
        // A no-op when no level is running, so repeated calls do nothing.
        if (m_CurrentLevel == null)
        {
            return;
        }

        m_CurrentLevel.EndLevel();
        m_CurrentLevel = null;
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    void OnMinigameStarted()
    {
        if (MinigameStarted != null)
        {
            MinigameStarted(this);
        }
    }

    void OnMinigameEnded()
    {
        if (MinigameEnded != null)
        {
            MinigameEnded(this);
        }
    }
}
