// Stand-in for the Unity engine's UnityEngine.ParticleSystem: no particles, it plays for its
// duration in game time.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 1f;

        [System.NonSerialized]
        float m_Started = float.NegativeInfinity;

        public bool isPlaying { get { return Time.time - m_Started < duration; } }

        public void Play()
        {
            m_Started = Time.time;
        }

        public void Clear()
        {
        }

        /// <summary>
        /// Simulating leaves the system paused, as in the engine, until Play.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            m_Started = float.NegativeInfinity;
        }
    }
}
