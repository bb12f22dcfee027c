// Stand-in for UnityEngine.Time: the frame clock that Engine.Step advances at a steady rate.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Engine.inFixedUpdate ? Engine.fixedTime : Engine.time; } }
        public static float deltaTime { get { return Engine.inFixedUpdate ? Engine.fixedDeltaTime : Engine.deltaTime; } }
        public static float unscaledDeltaTime { get { return 1f / Engine.FrameRate; } }
        public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = value; } }
        public static float realtimeSinceStartup { get { return Engine.Realtime; } }
        public static int frameCount { get { return Engine.frameCount; } }

        public static float timeScale
        {
            get { return Engine.timeScale; }
            set { Engine.timeScale = value < 0f ? 0f : value; }
        }
    }
}
