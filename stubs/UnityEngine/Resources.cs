// Stand-in for the Unity engine's UnityEngine.Resources: the art is missing, so every path loads a
// blank texture named after it.
namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return new Texture2D(64, 64) { name = path };
        }
    }
}
