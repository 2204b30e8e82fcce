// Stand-in for the Unity engine's UnityEngine.Camera: a perspective projection onto the screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        /// <summary>
        /// This stub has only perspective projection; Unity's Camera can also be orthographic.
        /// </summary>
        public float fieldOfView = 60f;

        /// <summary>
        /// The first live camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Transform root in EngineLoop.Roots)
                {
                    foreach (Camera camera in root.GetComponentsInChildren<Camera>())
                    {
                        if (camera.isActiveAndEnabled && camera.tag == "MainCamera")
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.worldToLocalMatrix.MultiplyPoint3x4(position);
            float width = Screen.width * rect.width;
            float height = Screen.height * rect.height;
            float focal = height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(Screen.width * rect.x + width * 0.5f + p.x / p.z * focal, Screen.height * rect.y + height * 0.5f + p.y / p.z * focal, p.z);
        }
    }
}
