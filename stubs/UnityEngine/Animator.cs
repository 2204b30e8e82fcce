// Stand-in for the Unity engine's UnityEngine.Animator, running the stand-in's own controller
// model (AnimatorController) in game time. With no controller it only records the state it was
// told to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public AnimatorController runtimeAnimatorController;

        [System.NonSerialized]
        AnimatorController.State m_State;
        [System.NonSerialized]
        string m_StateName;
        [System.NonSerialized]
        float m_StateTime;
        [System.NonSerialized]
        bool m_EnterDefault;
        [System.NonSerialized]
        HashSet<string> m_Triggers = new HashSet<string>();

        /// <summary>
        /// The name of the current state, or null before any.
        /// </summary>
        public string currentState { get { return m_StateName; } }

        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController != null)
            {
                m_Triggers.Add(name);
            }
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (runtimeAnimatorController == null)
            {
                m_StateName = stateName;
                return;
            }
            AnimatorController.State state = runtimeAnimatorController.Find(stateName);
            if (state != null)
            {
                m_EnterDefault = false;
                Enter(state, normalizedTime * state.m_Length);
            }
        }

        /// <summary>
        /// Becoming active starts over from the default state, entered on the next animator update.
        /// </summary>
        internal override void OnLiveChanged(bool live)
        {
            m_Triggers.Clear();
            if (runtimeAnimatorController != null)
            {
                m_State = null;
                m_StateName = null;
                m_EnterDefault = live;
            }
        }

        internal void Tick(float deltaTime)
        {
            if (runtimeAnimatorController == null)
            {
                return;
            }
            if (m_EnterDefault)
            {
                m_EnterDefault = false;
                Enter(runtimeAnimatorController.m_States[0], 0f);
                return;
            }
            if (m_State == null)
            {
                return;
            }
            m_StateTime += deltaTime;
            foreach (StateMachineBehaviour b in m_State.m_Behaviours)
            {
                b.OnStateUpdate(this, new AnimatorStateInfo(), 0);
            }
            foreach (AnimatorController.Transition t in runtimeAnimatorController.m_Transitions)
            {
                if (t.m_From != m_State)
                {
                    continue;
                }
                bool take = t.m_Triggers.Length == 0 ? m_StateTime >= m_State.m_Length : m_Triggers.IsSupersetOf(t.m_Triggers);
                if (take)
                {
                    m_Triggers.ExceptWith(t.m_Triggers);
                    Enter(t.m_To, 0f);
                    return;
                }
            }
        }

        void Enter(AnimatorController.State state, float time)
        {
            AnimatorController.State previous = m_State;
            m_State = state;
            m_StateName = state.m_Name;
            m_StateTime = time;
            if (previous != null)
            {
                foreach (StateMachineBehaviour b in previous.m_Behaviours)
                {
                    b.OnStateExit(this, new AnimatorStateInfo(), 0);
                }
            }
            foreach (StateMachineBehaviour b in state.m_Behaviours)
            {
                b.OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }
    }

    /// <summary>
    /// The stand-in's own controller model, which a scene sets up: named states, each with a
    /// length and behaviours; transitions on one or more triggers (taken when all are set, and
    /// consumed), or with none at the end of the state's length. The first state is the default.
    /// </summary>
    public class AnimatorController : Object
    {
        internal class State
        {
            internal string m_Name;
            internal float m_Length;
            internal StateMachineBehaviour[] m_Behaviours;
        }

        internal class Transition
        {
            internal State m_From;
            internal State m_To;
            internal string[] m_Triggers;
        }

        internal List<State> m_States = new List<State>();
        internal List<Transition> m_Transitions = new List<Transition>();

        public void AddState(string name, float length, params StateMachineBehaviour[] behaviours)
        {
            m_States.Add(new State { m_Name = name, m_Length = length, m_Behaviours = behaviours });
        }

        public void AddTransition(string from, string to, params string[] triggers)
        {
            m_Transitions.Add(new Transition { m_From = Find(from), m_To = Find(to), m_Triggers = triggers });
        }

        internal State Find(string name)
        {
            return m_States.Find(s => s.m_Name == name);
        }
    }

    public abstract class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
    }
}
