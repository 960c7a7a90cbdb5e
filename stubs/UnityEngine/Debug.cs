// Stand-in for Unity (UnityEngine): not the real engine. Debug: log lines go to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        /// <summary>Draws only in Unity's editor view, so nothing here.</summary>
        public static void DrawRay(Vector3 start, Vector3 direction) { }
    }
}
