// A stand-in for the Unity engine (not the engine): the raycast filter interface.
namespace UnityEngine
{
    /// <summary>A component that may refuse raycast hits at some screen points.</summary>
    public interface ICanvasRaycastFilter
    {
        /// <summary>True when a hit at the screen point counts.</summary>
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
