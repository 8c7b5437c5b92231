// A stand-in for the Unity engine (not the engine): texture pixel formats.
namespace UnityEngine
{
    /// <summary>Pixel formats (inert).</summary>
    public enum TextureFormat
    {
        Alpha8 = 1, RGB24 = 3, RGBA32 = 4, R8 = 63,
    }
}
