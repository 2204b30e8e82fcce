// Stand-ins for the Unity engine's AudioClip and AudioSource: nothing is heard; a source plays
// for its clip's length in real time, so it also plays while the game is paused.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        [System.NonSerialized]
        float m_Ends = float.NegativeInfinity;
        [System.NonSerialized]
        List<float> m_OneShotEnds = new List<float>();

        public bool isPlaying
        {
            get
            {
                m_OneShotEnds.RemoveAll(end => end <= Time.unscaledTime);
                return m_Ends > Time.unscaledTime || m_OneShotEnds.Count > 0;
            }
        }

        public void Play()
        {
            m_Ends = clip == null ? float.NegativeInfinity : loop ? float.PositiveInfinity : Time.unscaledTime + clip.length;
            Debug.Log("Audio: " + name + " plays " + (clip == null ? "nothing" : clip.name));
        }

        public void PlayOneShot(AudioClip clip)
        {
            m_OneShotEnds.Add(Time.unscaledTime + clip.length);
            Debug.Log("Audio: " + name + " plays " + clip.name + " once");
        }

        public void Stop()
        {
            m_Ends = float.NegativeInfinity;
            m_OneShotEnds.Clear();
        }
    }
}
