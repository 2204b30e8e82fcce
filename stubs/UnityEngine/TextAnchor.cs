// Stand-ins for the Unity engine's UnityEngine.TextAnchor and UnityEngine.UIVertex.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public struct UIVertex
    {
        public Vector3 position;
    }
}
