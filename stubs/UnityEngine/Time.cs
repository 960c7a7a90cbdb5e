// Stand-in for Unity (UnityEngine): not the real engine. Game time: a fixed step of 0.02 s per frame, advanced by Engine.Frame.
namespace UnityEngine
{
    public static class Time
    {
        const float Step = 0.02f;
        internal static double now;

        /// <summary>The length of a frame: fixed 0.02 s.</summary>
        public static float deltaTime => Step;
        /// <summary>Game time at the start of this frame.</summary>
        public static float time => (float)now;
        /// <summary>Frames run since Engine.Reset.</summary>
        public static int frameCount { get; internal set; }

        internal static void Advance() { now += deltaTime; frameCount++; }
        internal static void Reset() { now = 0; frameCount = 0; }
    }
}
