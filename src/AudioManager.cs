using UnityEngine;

/// <summary>
/// The game's sound, on three channels.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioChannel UI;
    public AudioChannel Music;
    public AudioChannel FX;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Stops the clip on whichever channel plays it as its track.
    /// </summary>
    public void Stop(AudioClip clip)
    {
        UI.Stop(clip);
        Music.Stop(clip);
        FX.Stop(clip);
    }
}
