// Stand-in for UnityEngine.Time: simulated clocks advanced by StandIn, one fixed step (StandIn.fixedStep) per frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD;
        static float frameDelta = StandIn.fixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => frameDelta;
        public static float unscaledDeltaTime => StandIn.fixedStep;
        /// <summary>
        /// This stub fixes the value at 0.02 with no setter, while Unity's fixedDeltaTime can be
        /// assigned.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float unscaledTime => (float)unscaledD;
        public static int frameCount { get; private set; }

        internal static void BeginFrame() => frameDelta = StandIn.fixedStep * timeScale;

        internal static void EndFrame()
        {
            timeD += frameDelta;
            unscaledD += StandIn.fixedStep;
            frameCount++;
        }
    }
}
