// A stand-in for the Unity engine (not the engine): texture wrap modes.
namespace UnityEngine
{
    /// <summary>Texture wrapping (inert).</summary>
    public enum TextureWrapMode
    {
        Repeat = 0, Clamp = 1,
    }
}
