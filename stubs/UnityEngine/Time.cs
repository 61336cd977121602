// Stand-in for UnityEngine's Time: simulated frame time, 1/30 s a frame (engine stand-in; no Unity here).
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameStep = 1f / 30f;

        private static double now, unscaledNow;
        private static float frameDelta, scale = 1f;
        internal static bool inFixedStep;
        internal static double fixedAccumulator;

        public static float time => (float)now;
        public static float unscaledTime => (float)unscaledNow;
        /// <summary>
        /// This clock advances only at frame start and does not move within a frame, unlike Unity's
        /// realtimeSinceStartup, which reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static float deltaTime => inFixedStep ? FrameStep : frameDelta;
        /// <summary>
        /// Fixed here at the 1/30 s frame step with no setter, whereas Unity's fixedDeltaTime can
        /// be set and defaults to 0.02 s.
        /// </summary>
        public static float fixedDeltaTime => FrameStep;
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }

        internal static double Now => now;

        internal static void Reset()
        {
            now = unscaledNow = 0;
            frameDelta = 0f;
            scale = 1f;
            frameCount = 0;
            inFixedStep = false;
            fixedAccumulator = 0;
        }

        // The game is in the background: the clock runs on, no frame is run.
        internal static void PassInBackground(double seconds)
        {
            unscaledNow += seconds;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            frameDelta = FrameStep * scale;
            now += frameDelta;
            unscaledNow += FrameStep;
            fixedAccumulator += frameDelta;
        }
    }
}
