// A stand-in for the Unity engine (not the engine): the inert 2D texture.
namespace UnityEngine
{
    /// <summary>A 2D texture (inert).</summary>
    public class Texture2D : Texture
    {

        /// <summary>A blank placeholder.</summary>
        public Texture2D() { }

        /// <summary>Creates an empty texture of the given size.</summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the pixels (nothing is drawn).</summary>
        public void SetPixels32(Color32[] colors) { }

        /// <summary>Uploads nothing.</summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }
}
