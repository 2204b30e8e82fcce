// Stand-in for the Unity engine's UnityEngine.Input; EngineLoop sets the keys and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        internal static Vector3 s_MousePosition;
        internal static HashSet<int> s_MouseHeld = new HashSet<int>();
        static HashSet<int> s_MouseHeldBefore = new HashSet<int>();
        static HashSet<int> s_MouseHeldThisFrame = new HashSet<int>();

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static bool GetMouseButton(int button) { return s_MouseHeldThisFrame.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return s_MouseHeldThisFrame.Contains(button) && !s_MouseHeldBefore.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !s_MouseHeldThisFrame.Contains(button) && s_MouseHeldBefore.Contains(button); }

        internal static void BeginFrame()
        {
            s_MouseHeldThisFrame = new HashSet<int>(s_MouseHeld);
        }

        /// <summary>
        /// Pressed keys are released after their frame, and read as released on the next one.
        /// </summary>
        internal static void EndFrame()
        {
            s_Up = s_Held;
            s_Held = new HashSet<KeyCode>();
            s_Down = new HashSet<KeyCode>();
            s_MouseHeldBefore = s_MouseHeldThisFrame;
        }
    }
}
