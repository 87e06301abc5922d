// Stand-in for Unity's UnityEngine.Time: simulated time, a fixed 1/30 s per frame.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 30f;

        public static float deltaTime { get { return FrameSeconds; } }

        // A hair under 1/30 s, so 1 / smoothDeltaTime reads 30 rather than 29.99998.
        public static float smoothDeltaTime { get { return 0.0333333f; } }

        public static float time { get; internal set; }
    }
}
