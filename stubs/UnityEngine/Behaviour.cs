// Stand-in for the Unity engine's UnityEngine.Behaviour: a component that can be enabled, and is
// live while it is enabled on an object active in the hierarchy.
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_Enabled = true;

        [NonSerialized]
        internal bool m_Awoken;
        [NonSerialized]
        internal bool m_Live;
        [NonSerialized]
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                EngineLoop.Sync(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Live; }
        }

        /// <summary>
        /// Called by the frame loop when the behaviour becomes live or stops being live.
        /// </summary>
        internal virtual void OnLiveChanged(bool live)
        {
        }
    }
}
