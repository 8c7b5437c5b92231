// A stand-in for the Unity engine (not the engine): one UI raycast hit.
namespace UnityEngine.EventSystems
{
    /// <summary>A raycast hit.</summary>
    public struct RaycastResult
    {
        /// <summary>The object hit.</summary>
        public GameObject gameObject;
    }
}
