/*
 * Steps the RawImage on this object through Frames at FramesPerSecond, timed from the last Play
 * call; until then Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Steps its RawImage through a range of frames, once or looping; the range may run backwards.
/// </summary>
public class AnimatedUITexture : MonoBehaviour
{
    public enum PlaybackType
    {
        Once,
        Loop
    }

    public Texture[] Frames = new Texture[0];
    public float FramesPerSecond = 15f;

    PlaybackType m_PlaybackType;
    int m_StartFrame;
    int m_EndFrame;
    float m_Time;
    bool m_Playing;

    public void Play(PlaybackType type, int startFrame, int endFrame)
    {
        m_PlaybackType = type;
        m_StartFrame = startFrame;
        m_EndFrame = endFrame;
        m_Time = 0f;
        m_Playing = true;
        ShowFrame(startFrame);
    }

    void Update()
    {
        if (!m_Playing)
        {
            return;
        }

        m_Time += Time.deltaTime;
        // The range is inclusive, so start 2 and end 5 give 4 frames.
        int count = System.Math.Abs(m_EndFrame - m_StartFrame) + 1;
        int step = (int)(m_Time * FramesPerSecond);
        // Once clamps to the last frame and stops, while Loop wraps through the modulo below.
        if (m_PlaybackType == PlaybackType.Once && step >= count - 1)
        {
            step = count - 1;
            m_Playing = false;
        }
        // A backward range counts down, so start 5, end 2 and step 1 show frame 4.
        ShowFrame(m_StartFrame + (m_EndFrame < m_StartFrame ? -1 : 1) * (step % count));
    }

    void ShowFrame(int frame)
    {
        // Frames outside the array are ignored and the previous texture stays.
        if (frame >= 0 && frame < Frames.Length)
        {
            GetComponent<RawImage>().texture = Frames[frame];
        }
    }
}
