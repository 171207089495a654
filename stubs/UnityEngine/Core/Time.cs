// Stand-in for UnityEngine.Time (Unity engine): simulated clock advanced by Engine.Step.
// realtimeSinceStartup is the simulated unscaled time, so runs are repeatable.
namespace UnityEngine
{
    public static partial class Time
    {
        static double s_time;
        static double s_unscaledTime;
        static float s_timeScale = 1f;

        public static float time { get { return (float)s_time; } }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get { return (float)s_unscaledTime; } }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static double timeAsDouble { get { return s_time; } }

        internal static double unscaledTimeAsDouble { get { return s_unscaledTime; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // There is no cap here: dt 0.5 at timeScale 2 gives deltaTime 1.0, while Unity limits
            // deltaTime by Time.maximumDeltaTime.
            deltaTime = dt * s_timeScale;
            s_unscaledTime += dt;
            s_time += deltaTime;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_timeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
