// Stand-ins for the Unity UI package's Graphic, Text, Image, RawImage and BaseVertexEffect (the
// pre-5.2 vertex modifier): nothing is drawn, but a dirty graphic's vertices, four a character of a
// Text, are rebuilt at the end of the frame and passed through its object's vertex effects.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        [System.NonSerialized]
        bool m_VerticesDirty = true;
        [System.NonSerialized]
        List<UIVertex> m_Vertices = new List<UIVertex>();

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>
        /// The vertices as of the last rebuild, after the vertex effects.
        /// </summary>
        public IList<UIVertex> vertices { get { return m_Vertices.AsReadOnly(); } }

        public void SetVerticesDirty()
        {
            m_VerticesDirty = true;
        }

        protected override void OnEnable()
        {
            SetVerticesDirty();
        }

        internal void Rebuild()
        {
            if (!m_VerticesDirty)
            {
                return;
            }
            m_VerticesDirty = false;
            m_Vertices = new List<UIVertex>();
            PopulateVertices(m_Vertices);
            foreach (BaseVertexEffect effect in gameObject.GetComponents<BaseVertexEffect>())
            {
                effect.ModifyVertices(m_Vertices);
            }
        }

        internal virtual void PopulateVertices(List<UIVertex> verts)
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            AddQuad(verts, r.x, r.y + r.height, r.width, r.height);
        }

        internal static void AddQuad(List<UIVertex> verts, float left, float top, float width, float height)
        {
            verts.Add(new UIVertex { position = new Vector3(left, top) });
            verts.Add(new UIVertex { position = new Vector3(left + width, top) });
            verts.Add(new UIVertex { position = new Vector3(left + width, top - height) });
            verts.Add(new UIVertex { position = new Vector3(left, top - height) });
        }
    }

    public class Text : Graphic
    {
        string m_Text = string.Empty;

        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Each character, a newline included, gets a quad half the font size wide, lines a font
        /// size apart.
        /// </summary>
        internal override void PopulateVertices(List<UIVertex> verts)
        {
            float x = 0f;
            float y = 0f;
            foreach (char c in m_Text)
            {
                AddQuad(verts, x, y, fontSize * 0.5f, fontSize);
                x += fontSize * 0.5f;
                if (c == '\n')
                {
                    x = 0f;
                    y -= fontSize;
                }
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public abstract class BaseVertexEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyVertices(List<UIVertex> verts);
    }
}
