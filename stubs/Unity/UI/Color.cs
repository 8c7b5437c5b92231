// A stand-in for the Unity engine (not the engine): the float RGBA colour value type.
using System;

namespace UnityEngine
{
    /// <summary>An RGBA colour with float channels in [0, 1].</summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        /// <summary>Red.</summary>
        public float r;
        /// <summary>Green.</summary>
        public float g;
        /// <summary>Blue.</summary>
        public float b;
        /// <summary>Alpha.</summary>
        public float a;

        /// <summary>Creates a colour.</summary>
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        /// <summary>Creates an opaque colour.</summary>
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        /// <summary>(1, 1, 1, 1).</summary>
        public static Color white => new Color(1f, 1f, 1f, 1f);
        /// <summary>(0, 0, 0, 1).</summary>
        public static Color black => new Color(0f, 0f, 0f, 1f);
        /// <summary>(1, 0, 0, 1).</summary>
        public static Color red => new Color(1f, 0f, 0f, 1f);
        /// <summary>(0, 1, 0, 1).</summary>
        public static Color green => new Color(0f, 1f, 0f, 1f);
        /// <summary>(1, 0.92, 0.016, 1).</summary>
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
        /// <summary>(0.5, 0.5, 0.5, 1).</summary>
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        /// <summary>(0, 0, 0, 0).</summary>
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        /// <summary>Approximate equality.</summary>
        public static bool operator ==(Color x, Color y) => MathF.Abs(x.r - y.r) + MathF.Abs(x.g - y.g) + MathF.Abs(x.b - y.b) + MathF.Abs(x.a - y.a) < 1e-5f;
        /// <summary>Approximate inequality.</summary>
        public static bool operator !=(Color x, Color y) => !(x == y);

        /// <summary>Exact equality.</summary>
        public bool Equals(Color other) => r == other.r && g == other.g && b == other.b && a == other.a;
        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        /// <inheritdoc/>
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }
}
