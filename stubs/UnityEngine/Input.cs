// Stand-in for the Unity engine's UnityEngine.Input; EngineLoop sets the keys and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// GetKeyDown reads the same held set as GetKey, unlike Unity, where it is true only in the
    /// first frame a key is held; BeginFrame rolls the sets forward once a frame.
    /// </summary>
    public static class Input
    {
        internal static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        internal static Vector3 s_MousePosition;
        internal static HashSet<int> s_MouseHeld = new HashSet<int>();
        static HashSet<int> s_MouseHeldBefore = new HashSet<int>();
        static HashSet<int> s_MouseHeldThisFrame = new HashSet<int>();

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static bool GetMouseButton(int button) { return s_MouseHeldThisFrame.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return s_MouseHeldThisFrame.Contains(button) && !s_MouseHeldBefore.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !s_MouseHeldThisFrame.Contains(button) && s_MouseHeldBefore.Contains(button); }

        /// <summary>
        /// Keys pressed for a frame are held and down in it, and read as released in the next.
        /// </summary>
        internal static void BeginFrame()
        {
            s_Up = s_Held;
            s_Up.ExceptWith(s_Pressed);
            s_Held = s_Pressed;
            s_Pressed = new HashSet<KeyCode>();
            s_MouseHeldBefore = s_MouseHeldThisFrame;
            s_MouseHeldThisFrame = new HashSet<int>(s_MouseHeld);
        }
    }
}
