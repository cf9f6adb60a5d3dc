// Stand-in for UnityEngine's Time (the engine is not here). Time is simulated: every frame advances it by a fixed step.
namespace UnityEngine
{
    public partial class Time
    {
        // The fixed length of one simulated frame, in unscaled seconds.
        internal const float FrameStep = 1f / 60f;

        internal static float s_time;
        internal static float s_deltaTime;
        internal static float s_unscaledTime;
        internal static float s_unscaledDeltaTime;
        internal static float s_fixedTime;
        internal static float s_timeScale = 1f;
        internal static float s_fixedDeltaTime = 0.02f;
        internal static float s_maximumDeltaTime = 0.3333333f;
        internal static int s_frameCount;
        internal static float s_levelLoadTime;
        internal static bool s_inFixedTimeStep;

        internal static void ResetClock()
        {
            s_time = 0f;
            s_deltaTime = 0f;
            s_unscaledTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_fixedTime = 0f;
            s_timeScale = 1f;
            s_fixedDeltaTime = 0.02f;
            s_maximumDeltaTime = 0.3333333f;
            s_frameCount = 0;
            s_levelLoadTime = 0f;
            s_inFixedTimeStep = false;
        }

        public static float time { get { return s_inFixedTimeStep ? s_fixedTime : s_time; } }

        public static float deltaTime { get { return s_inFixedTimeStep ? s_fixedDeltaTime : s_deltaTime; } }

        public static float unscaledTime { get { return s_unscaledTime; } }

        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }

        /// <summary>
        /// Unsmoothed in this stub, unlike Unity, which averages recent frame times.
        /// </summary>
        public static float smoothDeltaTime { get { return s_deltaTime; } }

        public static float fixedTime { get { return s_fixedTime; } }

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        public static float maximumDeltaTime
        {
            get { return s_maximumDeltaTime; }
            set { s_maximumDeltaTime = value; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set
            {
                if (value < 0f || float.IsNaN(value))
                {
                    Debug.LogError("Time.timeScale cannot be set to " + value + "; it must not be negative.");
                    return;
                }
                s_timeScale = value;
            }
        }

        public static int frameCount { get { return s_frameCount; } }

        /// <summary>
        /// Simulated time in this stub, equal to unscaledTime, while in Unity it is wall-clock
        /// time.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_unscaledTime; } }

        public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }

        public static bool inFixedTimeStep { get { return s_inFixedTimeStep; } }
    }
}
