// Stand-in for the Unity engine's UnityEngine.GameObject: components, activation and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized]
        internal List<Component> m_Components = new List<Component>();
        [NonSerialized]
        internal bool m_ActiveSelf = true;

        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when a tag that is not defined
        /// is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            var transform = new Transform();
            transform.m_GameObject = this;
            m_Components.Add(transform);
            EngineLoop.AddRoot(transform);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed)
                {
                    return false;
                }
                Transform parent = transform.m_Parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            EngineLoop.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adding a RectTransform replaces the Transform, as UI objects have one. On an active
        /// object the new behaviour wakes at once.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type) == null)
                {
                    AddComponent(require.m_Type);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            if (component is RectTransform)
            {
                ((RectTransform)component).Replace(transform);
                m_Components[0] = component;
                return component;
            }
            m_Components.Add(component);
            EngineLoop.Register(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, found);
            var result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
            {
                result[i] = (T)(object)found[i];
            }
            return result;
        }

        internal void CollectInChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    result.Add(c);
                }
            }
            foreach (Transform child in transform.m_Children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, result);
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>
        /// Calls the method on every behaviour of this object that has it, private ones included;
        /// logs an error when none has it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            // Messages are delivered even when this object is inactive, unlike Unity, which sends
            // no messages to inactive objects.
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour behaviour = c as MonoBehaviour;
                if (behaviour == null)
                {
                    continue;
                }
                MethodInfo method = EngineLoop.FindMethod(c.GetType(), methodName, value);
                if (method != null)
                {
                    received = true;
                    EngineLoop.Invoke(behaviour, method, method.GetParameters().Length == 0 ? null : new object[] { value });
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
