// A stand-in for the Unity engine (not the engine): how a scene is loaded.
namespace UnityEngine.SceneManagement
{
    /// <summary>Scene load mode; only Single is used.</summary>
    public enum LoadSceneMode
    {
        /// <summary>Replaces the current scene.</summary>
        Single,
        /// <summary>Adds to the current scene.</summary>
        Additive,
    }
}
