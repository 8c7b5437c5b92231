// A stand-in for the Unity engine (not the engine): the silent audio source component.
namespace UnityEngine
{
    /// <summary>An audio source that plays nothing but keeps its settings; playing from Play until Stop.</summary>
    public class AudioSource : Behaviour
    {
        /// <summary>Volume.</summary>
        public float volume { get; set; } = 1f;
        /// <summary>The clip.</summary>
        public AudioClip clip { get; set; }
        /// <summary>Whether the clip repeats.</summary>
        public bool loop { get; set; }
        /// <summary>Whether it plays when enabled.</summary>
        public bool playOnAwake { get; set; } = true;
        /// <summary>2D/3D blend.</summary>
        public float spatialBlend { get; set; }
        /// <summary>Playback position in seconds (stays 0).</summary>
        public float time { get; set; }
        /// <summary>True after Play until Stop.</summary>
        public bool isPlaying { get; private set; }

        /// <summary>Starts "playing".</summary>
        public void Play() { isPlaying = true; time = 0f; }
        /// <summary>Stops.</summary>
        public void Stop() { isPlaying = false; time = 0f; }
    }
}
