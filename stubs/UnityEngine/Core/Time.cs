// Stand-in for Unity's Time: game time advanced by EngineLoop.RunFrame (scaled by timeScale) and the unscaled
// clock. realtimeSinceStartup follows the frames' unscaled time, so a test's frames and the clock agree.
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static float s_time;
        private static float s_deltaTime;
        private static float s_unscaledTime;
        private static float s_unscaledDeltaTime;
        private static float s_smoothDeltaTime = 0.02f;
        private static float s_timeScale = 1f;
        private static float s_fixedDeltaTime = 0.02f;
        private static int s_frameCount;
        internal static bool s_inFixedStep;

        internal static void Reset()
        {
            s_time = 0f;
            s_deltaTime = 0f;
            s_unscaledTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_smoothDeltaTime = 0.02f;
            s_timeScale = 1f;
            s_fixedDeltaTime = 0.02f;
            s_frameCount = 0;
            s_inFixedStep = false;
        }

        internal static void BeginFrame(float unscaledDelta)
        {
            s_frameCount++;
            s_unscaledDeltaTime = unscaledDelta;
            s_unscaledTime += unscaledDelta;
            s_deltaTime = unscaledDelta * s_timeScale;
            s_time += s_deltaTime;
            s_smoothDeltaTime = s_smoothDeltaTime * 0.8f + s_deltaTime * 0.2f;
        }

        public static float time
        {
            get { return s_time; }
        }

        public static float timeSinceLevelLoad
        {
            get { return s_time - SceneManagement.SceneManager.s_levelLoadTime; }
        }

        public static float deltaTime
        {
            get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; }
        }

        public static float smoothDeltaTime
        {
            get { return s_smoothDeltaTime; }
        }

        public static float unscaledTime
        {
            get { return s_unscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_unscaledDeltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return s_unscaledTime; }
        }

        /// <summary>
        /// Unlike Unity, where fixedTime advances in fixedDeltaTime steps to the start of the
        /// latest FixedUpdate, this stub returns the frame time, so it also moves between fixed
        /// steps.
        /// </summary>
        public static float fixedTime
        {
            get { return s_time; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = Math.Max(0f, value); }
        }

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = value; }
        }

        /// <summary>
        /// In this stub it is a plain property that starts at 0 and is never read. Unity defaults
        /// it to about a third of a second, and BeginFrame here never clamps deltaTime to it.
        /// </summary>
        public static float maximumDeltaTime { get; set; }

        public static int frameCount
        {
            get { return s_frameCount; }
        }
    }
}
