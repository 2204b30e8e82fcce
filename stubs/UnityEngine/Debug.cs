// Stand-in for the Unity engine's UnityEngine.Debug: every line goes to standard error as "log: ...".
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine("log: " + message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("log: warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("log: error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("log: exception: " + exception);
        }
    }
}
