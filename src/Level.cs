/*
 * Base level lifecycle. StartLevel activates the object, zeroes the timer and raises LevelStarted.
 * Update adds frame time while the object is active and the game is not paused. EndLevel ends and
 * clears the current stage, deactivates the object, zeroes the timer and raises LevelEnded.
 */
using UnityEngine;

public delegate void LevelEventHandler(Level level);

public class Level : MonoBehaviour {

    public event LevelEventHandler LevelStarted;
    public event LevelEventHandler LevelEnded;

    private float m_ElapsedTime = 0f;
    public float ElapsedTime {
        get { return m_ElapsedTime; }
    }

    public bool Running {
        get { return gameObject.activeSelf; }
    }

    virtual protected void Update() {
        if (Core.Instance.Paused) {
            return;
        }

        if (gameObject.activeSelf) {
            m_ElapsedTime = m_ElapsedTime + Time.deltaTime;
        }
    }

    private Stage m_CurrentStage;
    public Stage CurrentStage {
        get {
            return m_CurrentStage;
        }
        set {
            m_CurrentStage = value;
        }
    }

    virtual public void StartLevel() {
        Debug.Log("Start Level:  " + name);
        gameObject.SetActive(true);
        m_ElapsedTime = 0;

        OnLevelStarted();
    }

    virtual public void EndLevel() {

        // The stage is ended before deactivation, and CurrentStage is null before LevelEnded
        // fires, so handlers see no current stage.
        if (CurrentStage != null) {
            CurrentStage.EndStage();
        }
        CurrentStage = null;

        gameObject.SetActive(false);
        m_ElapsedTime = 0;

        Debug.Log("End Level:  " + name);

        OnLevelEnded();
    }

    private void OnLevelStarted() {
        if (LevelStarted != null) {
            LevelStarted(this);
        }
    }

    private void OnLevelEnded() {
        if (LevelEnded != null) {
            LevelEnded(this);
        }
    }
}
