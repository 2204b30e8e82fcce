// Stand-in for the Unity engine's UnityEngine.RectTransform, with its anchors at one point of the
// parent and its pivot in the middle, so that anchoredPosition is the local position.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Offsets and rect follow from anchoredPosition and sizeDelta alone; Replace puts this
    /// transform in another's slot, under its parent or among roots, and marks that one destroyed.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta * 0.5f; }
            set { SetOffsets(value, offsetMax); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * 0.5f; }
            set { SetOffsets(offsetMin, value); }
        }

        void SetOffsets(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            anchoredPosition = (min + max) * 0.5f;
        }

        internal void Replace(Transform old)
        {
            CopyHierarchyFrom(old);
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            }
            else
            {
                EngineLoop.ReplaceRoot(old, this);
            }
            old.m_Destroyed = true;
        }
    }
}
