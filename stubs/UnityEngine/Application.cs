// Stand-ins for the Unity engine's UnityEngine.Application and UnityEngine.Screen.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor { get { return EngineLoop.s_IsEditor; } }

        public static int targetFrameRate { get; set; }

        /// <summary>
        /// The loop ends after the current frame.
        /// </summary>
        public static void Quit()
        {
            EngineLoop.s_QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get { return EngineLoop.s_ScreenWidth; } }
        public static int height { get { return EngineLoop.s_ScreenHeight; } }
    }
}
