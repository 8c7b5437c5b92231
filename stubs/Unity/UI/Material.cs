// A stand-in for the Unity engine (not the engine): the inert material, keeping its property values.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A material that stores the values set on it by property id.</summary>
    public class Material : Object
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

        /// <summary>A blank placeholder.</summary>
        public Material() { }

        /// <summary>A material using the shader.</summary>
        public Material(Shader shader) { this.shader = shader; }

        /// <summary>A copy of another material's shader and values.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<int, float>(source.floats);
            colors = new Dictionary<int, Color>(source.colors);
            vectors = new Dictionary<int, Vector4>(source.vectors);
            textures = new Dictionary<int, Texture>(source.textures);
        }

        /// <summary>The shader.</summary>
        public Shader shader { get; set; }

        /// <summary>Stores a float.</summary>
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        /// <summary>The stored float, or 0.</summary>
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0f;
        /// <summary>Stores a colour.</summary>
        public void SetColor(int nameID, Color value) => colors[nameID] = value;
        /// <summary>The stored colour, or clear.</summary>
        public Color GetColor(int nameID) => colors.TryGetValue(nameID, out Color v) ? v : Color.clear;
        /// <summary>Stores a vector.</summary>
        public void SetVector(int nameID, Vector4 value) => vectors[nameID] = value;
        /// <summary>Stores a texture.</summary>
        public void SetTexture(int nameID, Texture value) => textures[nameID] = value;
    }
}
