// Stand-in for UnityEngine.Time: scaled and unscaled clocks advanced by the frame loop.
namespace UnityEngine
{
    public static class Time
    {
        static float delta, unscaledDelta;
        internal static float fixedAccumulator;
        internal static float levelLoadTime;
        public static float time { get; private set; }
        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : delta;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime => unscaledDelta;
        // The real clock runs on while a frame's scripts run: Update and LateUpdate read it a little after the fixed step.
        public static float realtimeSinceStartup => unscaledTime + phaseSeconds;
        internal static float phaseSeconds;
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        /// <summary>
        /// No smoothing is done here: this is the current frame's scaled delta, whereas Unity's
        /// smoothDeltaTime averages recent frames.
        /// </summary>
        public static float smoothDeltaTime => delta;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        public static int renderedFrameCount => frameCount;
        public static int captureFramerate { get; set; }
        public static bool inFixedTimeStep { get; internal set; }

        internal static void BeginFrame(float frameSeconds)
        {
            unscaledDelta = frameSeconds;
            unscaledTime += frameSeconds;
            phaseSeconds = 0;
            delta = frameSeconds * timeScale;
            time += delta;
            frameCount++;
        }

        internal static void ResetClock()
        {
            time = unscaledTime = fixedTime = delta = unscaledDelta = fixedAccumulator = levelLoadTime = phaseSeconds = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
