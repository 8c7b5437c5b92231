// A stand-in for the Unity engine (not the engine): a scene handle.
namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene, known by name.</summary>
    public struct Scene
    {
        internal Scene(string name) => this.name = name;

        /// <summary>The scene name.</summary>
        public string name { get; }
    }
}
