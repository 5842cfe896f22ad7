// Stand-in for Unity's Time: real time, read once at the start of each frame; timeScale scales time and deltaTime.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrame;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static void BeginFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            float dt = (float)(now - lastFrame);
            lastFrame = now;
            unscaledDeltaTime = dt;
            // Unlike Unity, deltaTime here is not capped by a maximum delta time, so a long pause
            // gives one large step.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            clock = Stopwatch.StartNew();
            lastFrame = 0;
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }
}
