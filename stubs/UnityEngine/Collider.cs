// Stand-in for the Unity engine's UnityEngine.Collider, as a box: EngineLoop sends OnTriggerEnter
// in the frame where two enabled colliders start to overlap and at least one is a trigger.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }
}
