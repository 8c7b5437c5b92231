// A stand-in for the Unity engine (not the engine): simulated time advancing by a fixed step per frame.
namespace UnityEngine
{
    /// <summary>Simulated time: each frame lasts 1/60 s; timeScale stays 1, so scaled and unscaled time agree.</summary>
    public static class Time
    {
        /// <summary>Length of one frame in seconds.</summary>
        internal const float Step = 1f / 60f;

        /// <summary>Frames run since start (or since the harness reset).</summary>
        public static int frameCount { get; internal set; }

        /// <summary>Seconds of the last frame.</summary>
        public static float deltaTime => Step;

        /// <summary>Seconds of the last frame, ignoring timeScale.</summary>
        public static float unscaledDeltaTime => Step;

        /// <summary>Simulated seconds since start.</summary>
        public static float realtimeSinceStartup => frameCount * Step;
    }
}
