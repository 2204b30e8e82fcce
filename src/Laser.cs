/*
 * Moves locally along x at Speed units per second from a spawn point. It deactivates itself after
 * Duration seconds, and Spawn resets the timer for reuse.
 */
using UnityEngine;

public class Laser : MonoBehaviour {
    private float m_ElapsedTime = 0f;
    public float Duration = 1f;
    public float Speed = 10f;

    public void Spawn(Transform at) {
        transform.localPosition = at.localPosition;
        m_ElapsedTime = 0;
    }

    public void Update() {
        transform.localPosition += new Vector3(Speed, 0, 0) * Time.deltaTime;
        m_ElapsedTime += Time.deltaTime;
        if (m_ElapsedTime >= Duration) {
            gameObject.SetActive(false);
        }
    }
}
