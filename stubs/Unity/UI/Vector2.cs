// A stand-in for the Unity engine (not the engine): the 2D vector value type.
using System;

namespace UnityEngine
{
    /// <summary>A 2D vector with the operators the game uses.</summary>
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        /// <summary>X component.</summary>
        public float x;
        /// <summary>Y component.</summary>
        public float y;

        /// <summary>Creates a vector.</summary>
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        /// <summary>(0, 0).</summary>
        public static Vector2 zero => new Vector2(0f, 0f);
        /// <summary>(1, 1).</summary>
        public static Vector2 one => new Vector2(1f, 1f);
        /// <summary>Length of the vector.</summary>
        public float magnitude => MathF.Sqrt(x * x + y * y);
        /// <summary>Squared length of the vector.</summary>
        public float sqrMagnitude => x * x + y * y;

        /// <summary>Component-wise minimum.</summary>
        public static Vector2 Min(Vector2 a, Vector2 b) => new Vector2(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y));
        /// <summary>Component-wise maximum.</summary>
        public static Vector2 Max(Vector2 a, Vector2 b) => new Vector2(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y));

        /// <summary>Sum.</summary>
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        /// <summary>Difference.</summary>
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        /// <summary>Negation.</summary>
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        /// <summary>Scaling.</summary>
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>Scaling.</summary>
        public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
        /// <summary>Division by a scalar.</summary>
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        /// <summary>Approximate equality, like Unity.</summary>
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
        /// <summary>Approximate inequality.</summary>
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        /// <summary>Drops z.</summary>
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        /// <summary>Adds z = 0.</summary>
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        /// <summary>Exact equality.</summary>
        public bool Equals(Vector2 other) => x == other.x && y == other.y;
        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is Vector2 v && Equals(v);
        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(x, y);
        /// <inheritdoc/>
        public override string ToString() => $"({x:F2}, {y:F2})";
    }
}
