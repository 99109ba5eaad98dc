// Stand-in for UnityEngine.Time (the Unity engine is not on these machines): simulated game time that EngineLoop
// advances by a fixed step each frame; no wall clock, so runs are repeatable.
namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;

        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static bool inFixedTimeStep { get; internal set; }
        internal static float FrameDeltaTime { get; set; }

        public static float deltaTime
        {
            get { return inFixedTimeStep ? fixedDeltaTime : FrameDeltaTime; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Mathf.Max(0f, value); }
        }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = FrameDeltaTime = 0f;
            frameCount = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedTimeStep = false;
        }
    }
}
