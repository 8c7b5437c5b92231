// A stand-in for the Unity engine (not the engine): canvas render modes.
namespace UnityEngine
{
    /// <summary>How a canvas is drawn (inert).</summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2,
    }
}
