// A stand-in for the Unity engine (not the engine): the inert texture asset.
namespace UnityEngine
{
    /// <summary>A texture; keeps its settings, draws nothing.</summary>
    public class Texture : Object
    {
        /// <summary>Width in pixels.</summary>
        public virtual int width { get; set; }
        /// <summary>Height in pixels.</summary>
        public virtual int height { get; set; }
        /// <summary>Filtering mode.</summary>
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        /// <summary>Wrap mode.</summary>
        public TextureWrapMode wrapMode { get; set; }
    }
}
