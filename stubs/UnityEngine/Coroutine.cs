// Stand-in for the Unity engine's UnityEngine.Coroutine and the yield instructions: a routine is
// stepped once per frame, after Update, once what it yielded is done.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_Name;
        internal bool m_Done;

        IEnumerator m_Routine;
        int m_ResumeFrame;
        float m_ResumeTime;
        Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Name = name;
        }

        internal bool Ready
        {
            get
            {
                return Time.frameCount >= m_ResumeFrame && Time.time >= m_ResumeTime
                    && (m_WaitFor == null || m_WaitFor.m_Done);
            }
        }

        /// <summary>
        /// Runs the routine to its next yield; whatever it yields resumes it no sooner than the next
        /// frame.
        /// </summary>
        internal void Step()
        {
            if (m_Done)
            {
                return;
            }
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || m_Done)
            {
                m_Done = true;
                return;
            }
            m_ResumeFrame = Time.frameCount + 1;
            m_ResumeTime = 0f;
            m_WaitFor = null;
            object current = m_Routine.Current;
            if (current is WaitForSeconds)
            {
                m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
            }
            else if (current is Coroutine)
            {
                m_WaitFor = (Coroutine)current;
            }
        }
    }
}
