// A stand-in for the Unity engine (not the engine): window modes.
namespace UnityEngine
{
    /// <summary>Full-screen modes of the player window.</summary>
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3,
    }
}
