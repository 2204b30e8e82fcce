// Stand-in for the Unity engine's UnityEngine.KeyCode, with the engine's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        F = 102,
        R = 114,
        S = 115,
        W = 119,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304
    }
}
