// A stand-in for the Unity engine (not the engine): texture filtering modes.
namespace UnityEngine
{
    /// <summary>Texture filtering (inert).</summary>
    public enum FilterMode
    {
        Point = 0, Bilinear = 1, Trilinear = 2,
    }
}
