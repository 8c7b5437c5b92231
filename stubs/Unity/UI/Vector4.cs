// A stand-in for the Unity engine (not the engine): the 4D vector value type.
using System;

namespace UnityEngine
{
    /// <summary>A 4D vector (padding, shader parameters).</summary>
    [Serializable]
    public struct Vector4 : IEquatable<Vector4>
    {
        /// <summary>X component.</summary>
        public float x;
        /// <summary>Y component.</summary>
        public float y;
        /// <summary>Z component.</summary>
        public float z;
        /// <summary>W component.</summary>
        public float w;

        /// <summary>Creates a vector.</summary>
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        /// <summary>(0, 0, 0, 0).</summary>
        public static Vector4 zero => new Vector4(0f, 0f, 0f, 0f);

        /// <summary>Exact equality.</summary>
        public static bool operator ==(Vector4 a, Vector4 b) => a.Equals(b);
        /// <summary>Exact inequality.</summary>
        public static bool operator !=(Vector4 a, Vector4 b) => !a.Equals(b);

        /// <summary>Exact equality.</summary>
        public bool Equals(Vector4 other) => x == other.x && y == other.y && z == other.z && w == other.w;
        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is Vector4 v && Equals(v);
        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    }
}
