// Stand-ins for the Unity engine's Renderer, Material and textures: no pixels are drawn, the values
// are only kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;

        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class Material : Object
    {
        [System.NonSerialized]
        internal Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Color color = Color.white;
        public Texture mainTexture;

        public void SetFloat(string name, float value)
        {
            m_Values[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Values[name] = value;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Sprite(Texture texture)
        {
            this.texture = texture;
        }

        public Texture texture { get; private set; }
    }

    /// <summary>
    /// A movie that plays for its duration in real time; it has no frames.
    /// </summary>
    public class MovieTexture : Texture
    {
        float m_Duration;
        float m_Started = float.NegativeInfinity;

        public MovieTexture(float duration, AudioClip audioClip)
        {
            m_Duration = duration;
            this.audioClip = audioClip;
            width = 1920;
            height = 1080;
        }

        public AudioClip audioClip { get; private set; }
        public bool isReadyToPlay { get { return true; } }
        public bool isPlaying { get { return Time.unscaledTime - m_Started < m_Duration; } }

        public void Play()
        {
            m_Started = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Started = float.NegativeInfinity;
        }
    }
}
