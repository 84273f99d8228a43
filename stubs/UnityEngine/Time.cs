// Stand-in for the Unity engine: Time — simulated frame time. Each frame lasts EngineLoop.FrameStep
// seconds of unscaled time (default 1/30 s), so runs are repeatable; game time is scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        public static float deltaTime { get { return EngineLoop.FrameStep * s_timeScale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get { return EngineLoop.FrameStep; } }
        public static float time { get { return (float)EngineLoop.s_time; } }
        public static float unscaledTime { get { return (float)EngineLoop.s_unscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(EngineLoop.s_time - EngineLoop.s_levelLoadTime); } }
        /// <summary>Simulated like the rest: frames times FrameStep, not the wall clock.</summary>
        public static float realtimeSinceStartup { get { return (float)EngineLoop.s_unscaledTime; } }
        public static int frameCount { get { return EngineLoop.s_frameCount; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
    }
}
