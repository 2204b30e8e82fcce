using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/Letter Spacing", 14)]
    public class LetterSpacing : BaseVertexEffect
    {
        [SerializeField]
        private float m_spacing = 0;

        protected LetterSpacing() { }

        /// <summary>
        /// Vertices are marked dirty only on a real change, so the mesh is rebuilt only when
        /// needed.
        /// </summary>
        public float spacing {
            get { return m_spacing; }
            set {
                if (m_spacing == value)
                    return;
                m_spacing = value;
                if (graphic != null) {
                    graphic.SetVerticesDirty();
                }
            }
        }

        /// Since this modifies vertex positions, this code must always run AFTER any layout components, but BEFORE the final IMeshModifier (Outline/Shadow)
        /// This means that it must also run AFTER ContentSizeFixer.


        public override void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive())
            {
                return;
            }
            Text text = GetComponent<Text>();
            if (text == null)
            {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }
            // Assumes four vertices per character in input order, with one glyph slot taken by
            // each newline, which is why glyphIdx is advanced once more after each line.
            string[] lines = text.text.Split('\n');
            Vector3 pos;
            // Spacing is in hundredths of the font size: a spacing of 10 at size 40 adds 4 units
            // per character.
            float letterSpacing = this.spacing * text.fontSize / 100.0f;
            float alignmentFactor = 0;
            int glyphIdx = 0;

            switch (text.alignment)
            {
                case TextAnchor.LowerLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.UpperLeft:
                    alignmentFactor = 0;    // will be used to multiple by letterSpacing so 0 = left
                    break;
                case TextAnchor.LowerCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.UpperCenter:
                    alignmentFactor = 0.5f;
                    break;
                case TextAnchor.LowerRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.UpperRight:
                    alignmentFactor = 1f;
                    break;
                default:
                    break;
            }
            for (int lineIdx = 0; lineIdx < lines.Length; lineIdx++)
            {
                string s = lines[lineIdx];

                // Shifts the line back by its added width times the alignment factor, so centered
                // text stays centered: 5 characters, 4 units each, centered gives (5-1)*4*0.5 = 8.
                float alignmentCorrection = (s.Length - 1) * letterSpacing * alignmentFactor;
                for (int i = 0; i < s.Length; i++)
                {
                    int idx0 = (glyphIdx * 4);
                    int idx1 = (glyphIdx * 4) + 1;
                    int idx2 = (glyphIdx * 4) + 2;
                    int idx3 = (glyphIdx * 4) + 3;
                    // bail if we get more characters per line than we can handle -- ideally we'd copy it to a new buffer with more space,
                    // but this isn't tested :-)
                    if (idx3 > verts.Count - 1)
                        return;

                    UIVertex v0 = verts[idx0];
                    UIVertex v1 = verts[idx1];
                    UIVertex v2 = verts[idx2];
                    UIVertex v3 = verts[idx3];

                    pos = Vector3.right * (letterSpacing * i - alignmentCorrection);

                    // modify the position
                    v0.position += pos;
                    v1.position += pos;
                    v2.position += pos;
                    v3.position += pos;

                    // apply
                    verts[idx0] = v0;
                    verts[idx1] = v1;
                    verts[idx2] = v2;
                    verts[idx3] = v3;
                    ++glyphIdx;
                } ++glyphIdx; // skip the character in the buffer that is the newline
            }
        }
    }
}
