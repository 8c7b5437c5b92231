// A stand-in for the Unity engine (not the engine): the inert audio clip asset.
namespace UnityEngine
{
    /// <summary>An audio clip; holds no samples.</summary>
    public class AudioClip : Object
    {
        /// <summary>Length in seconds (placeholders are 0).</summary>
        public float length { get; set; }
    }
}
