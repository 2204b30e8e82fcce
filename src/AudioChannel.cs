using UnityEngine;

/// <summary>
/// One-shots that overlap each other, and a single track that a new one replaces.
/// </summary>
public class AudioChannel : MonoBehaviour
{
    AudioSource m_OneShots;
    AudioSource m_Track;

    void Awake()
    {
        m_OneShots = gameObject.AddComponent<AudioSource>();
        m_Track = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// A null clip is ignored.
    /// </summary>
    public void Play(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        m_OneShots.PlayOneShot(clip);
    }

    public void PlayUnique(AudioClip clip, bool loop = false)
    {
        m_Track.Stop();
        m_Track.clip = clip;
        m_Track.loop = loop;
        m_Track.Play();
    }

    public void Stop(AudioClip clip)
    {
        if (clip != null && m_Track.clip == clip)
        {
            m_Track.Stop();
        }
    }
}
