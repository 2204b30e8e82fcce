// The engine stand-in's own frame loop (not an engine type): the host program sets the frame's
// input and runs frames; the loop keeps the scene's roots, behaviours, coroutines, colliders and
// pending destroys, and sends the engine's messages by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static List<Transform> s_Roots = new List<Transform>();
        static List<Behaviour> s_Behaviours = new List<Behaviour>();
        static List<Collider> s_Colliders = new List<Collider>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<Object> s_Destroys = new List<Object>();
        static HashSet<Tuple<Collider, Collider>> s_Overlaps = new HashSet<Tuple<Collider, Collider>>();
        static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        internal static bool s_QuitRequested;
        internal static bool s_IsEditor;
        internal static int s_ScreenWidth = 1920;
        internal static int s_ScreenHeight = 1080;

        /// <summary>
        /// True once OnApplicationQuit has been sent: the loop has ended.
        /// </summary>
        public static bool HasQuit { get; private set; }

        public static bool IsEditor
        {
            get { return s_IsEditor; }
            set { s_IsEditor = value; }
        }

        public static void SetScreenSize(int width, int height)
        {
            s_ScreenWidth = width;
            s_ScreenHeight = height;
        }

        /// <summary>
        /// Holds the keys down, pressed this frame, for the next frame only; they read as released
        /// on the frame after.
        /// </summary>
        public static void PressKeys(params KeyCode[] keys)
        {
            Input.s_Pressed = new HashSet<KeyCode>(keys);
        }

        /// <summary>
        /// The mouse position and the buttons held, from the next frame on.
        /// </summary>
        public static void SetMouse(Vector3 position, params int[] buttonsHeld)
        {
            Input.s_MousePosition = position;
            Input.s_MouseHeld = new HashSet<int>(buttonsHeld);
        }

        internal static IList<Transform> Roots
        {
            get { return s_Roots.AsReadOnly(); }
        }

        /// <summary>
        /// One frame of the given real duration: Start for new behaviours, trigger checks, Update,
        /// coroutines, animators, LateUpdate, canvas rebuilds, then destroys.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = seconds;
            // No cap is applied here, unlike Unity, which limits deltaTime to
            // Time.maximumDeltaTime.
            Time.s_DeltaTime = seconds * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_UnscaledTime += seconds;
            Input.BeginFrame();

            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Live && !b.m_Started && b is MonoBehaviour)
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
            }
            // Trigger checks run exactly once per rendered frame here, unlike Unity, whose physics
            // runs on a fixed timestep and so may run zero or several times in one frame.
            CheckTriggers();
            SendToStarted("Update");
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && c.Ready)
                {
                    c.Step();
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Live && b is Animator)
                {
                    ((Animator)b).Tick(Time.deltaTime);
                }
            }
            SendToStarted("LateUpdate");
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Live && b is UI.Graphic)
                {
                    ((UI.Graphic)b).Rebuild();
                }
            }
            foreach (Object obj in s_Destroys.ToArray())
            {
                DestroyNow(obj);
            }
            s_Destroys.Clear();

            // A requested quit ends the loop even when IsEditor is true, unlike Unity, which
            // ignores Application.Quit in the editor.
            if (s_QuitRequested)
            {
                Quit();
            }
        }

        /// <summary>
        /// Quits as closing the window does: OnApplicationQuit to every live behaviour, once.
        /// </summary>
        public static void Quit()
        {
            if (HasQuit)
            {
                return;
            }
            HasQuit = true;
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Live)
                {
                    Send(b, "OnApplicationQuit");
                }
            }
        }

        /// <summary>
        /// Only behaviours live when the phase begins get the message; one made live during the
        /// phase waits for the next frame.
        /// </summary>
        static void SendToStarted(string message)
        {
            foreach (Behaviour b in s_Behaviours.FindAll(b => b.m_Live && b.m_Started))
            {
                if (b.m_Live)
                {
                    Send(b, message);
                }
            }
        }

        static void CheckTriggers()
        {
            var live = s_Colliders.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
            var overlaps = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i];
                    Collider b = live[j];
                    // This stub needs no Rigidbody, unlike Unity, which sends trigger messages
                    // only when one of the pair has one. The boxes here ignore rotation, and only
                    // OnTriggerEnter is sent, never OnTriggerStay or OnTriggerExit.
                    if ((a.isTrigger || b.isTrigger) && a.bounds.Intersects(b.bounds))
                    {
                        var pair = Tuple.Create(a, b);
                        overlaps.Add(pair);
                        if (!s_Overlaps.Contains(pair))
                        {
                            SendTrigger(a, b);
                            SendTrigger(b, a);
                        }
                    }
                }
            }
            s_Overlaps = overlaps;
        }

        static void SendTrigger(Collider to, Collider other)
        {
            foreach (Component c in to.gameObject.m_Components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b != null && b.m_Live)
                {
                    MethodInfo method = FindMethod(b.GetType(), "OnTriggerEnter", other);
                    if (method != null)
                    {
                        Invoke(b, method, new object[] { other });
                    }
                }
            }
        }

        internal static void AddRoot(Transform root)
        {
            s_Roots.Add(root);
        }

        internal static void RemoveRoot(Transform root)
        {
            s_Roots.Remove(root);
        }

        internal static void ReplaceRoot(Transform old, Transform replacement)
        {
            s_Roots[s_Roots.IndexOf(old)] = replacement;
        }

        internal static Transform FindRoot(string name)
        {
            return s_Roots.Find(t => t.name == name);
        }

        internal static void Register(Component component)
        {
            if (component is Collider)
            {
                s_Colliders.Add((Collider)component);
            }
            var behaviour = component as Behaviour;
            if (behaviour != null)
            {
                s_Behaviours.Add(behaviour);
                Sync(behaviour);
            }
        }

        /// <summary>
        /// Brings a behaviour's state in line with its object: Awake once the object is first
        /// active in the hierarchy, OnEnable or OnDisable when it becomes or stops being live, and
        /// its coroutines stopped when the object is inactive.
        /// </summary>
        internal static void Sync(Behaviour b)
        {
            bool active = !b.m_Destroyed && b.gameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
                active = !b.m_Destroyed && b.gameObject.activeInHierarchy;
            }
            bool live = active && b.enabled && b.m_Awoken;
            if (live != b.m_Live)
            {
                b.m_Live = live;
                b.OnLiveChanged(live);
                Send(b, live ? "OnEnable" : "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(b, null);
            }
        }

        /// <summary>
        /// Syncs every behaviour under the object, parents before children in order of creation,
        /// components in order of addition.
        /// </summary>
        internal static void SyncTree(GameObject root)
        {
            var behaviours = new List<Behaviour>();
            Collect(root.transform, behaviours);
            foreach (Behaviour b in behaviours)
            {
                Sync(b);
            }
        }

        static void Collect(Transform t, List<Behaviour> behaviours)
        {
            foreach (Component c in t.gameObject.m_Components)
            {
                if (c is Behaviour)
                {
                    behaviours.Add((Behaviour)c);
                }
            }
            foreach (Transform child in t.m_Children)
            {
                Collect(child, behaviours);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!s_Destroys.Contains(obj))
            {
                s_Destroys.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            var go = obj as GameObject;
            if (go == null)
            {
                var component = (Component)obj;
                component.m_Destroyed = true;
                Unregister(component);
                component.gameObject.m_Components.Remove(component);
                return;
            }
            Transform parent = go.transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.transform);
            }
            else
            {
                s_Roots.Remove(go.transform);
            }
            MarkDestroyed(go.transform);
        }

        static void MarkDestroyed(Transform t)
        {
            t.gameObject.m_Destroyed = true;
            foreach (Component c in t.gameObject.m_Components)
            {
                c.m_Destroyed = true;
                Unregister(c);
            }
            foreach (Transform child in t.m_Children)
            {
                MarkDestroyed(child);
            }
        }

        static void Unregister(Component c)
        {
            var behaviour = c as Behaviour;
            if (behaviour != null)
            {
                // A destroyed behaviour that was live gets OnDisable here, but no OnDestroy is
                // ever sent, unlike Unity, which sends OnDestroy to scripts that had been awoken.
                Sync(behaviour);
                s_Behaviours.Remove(behaviour);
            }
            if (c is Collider)
            {
                s_Colliders.Remove((Collider)c);
            }
        }

        internal static void AddCoroutine(Coroutine coroutine)
        {
            s_Coroutines.Add(coroutine);
        }

        internal static void StopCoroutines(Behaviour owner, string name)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == (object)owner && (name == null || c.m_Name == name))
                {
                    c.m_Done = true;
                }
            }
        }

        static void Send(Behaviour b, string message)
        {
            if (!(b is MonoBehaviour))
            {
                return;
            }
            MethodInfo method = FindMethod(b.GetType(), message, null);
            if (method != null)
            {
                Invoke(b, method, null);
            }
        }

        /// <summary>
        /// The most derived declaration of a method with that name, private ones included, taking
        /// no argument, or one argument that accepts the value.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] p = m.GetParameters();
                    if (p.Length == 0 || (p.Length == 1 && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value))))
                    {
                        if (found == null || (p.Length == 1) == (value != null))
                        {
                            found = m;
                        }
                    }
                }
            }
            s_Methods[key] = found;
            return found;
        }

        internal static void Invoke(Behaviour b, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
