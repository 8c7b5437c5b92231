// A stand-in for the Unity engine (not the engine): the 2D rectangle value type.
using System;

namespace UnityEngine
{
    /// <summary>An axis-aligned rectangle given by position (its minimum corner) and size.</summary>
    [Serializable]
    public struct Rect
    {
        /// <summary>Minimum x.</summary>
        public float x;
        /// <summary>Minimum y.</summary>
        public float y;
        /// <summary>Width.</summary>
        public float width;
        /// <summary>Height.</summary>
        public float height;

        /// <summary>Creates a rectangle.</summary>
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        /// <summary>Width and height.</summary>
        public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
        /// <summary>The centre point.</summary>
        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
        /// <summary>The minimum corner.</summary>
        public Vector2 min => new Vector2(xMin, yMin);
        /// <summary>The maximum corner.</summary>
        public Vector2 max => new Vector2(xMax, yMax);
        /// <summary>Minimum x.</summary>
        public float xMin => Math.Min(x, x + width);
        /// <summary>Maximum x.</summary>
        public float xMax => Math.Max(x, x + width);
        /// <summary>Minimum y.</summary>
        public float yMin => Math.Min(y, y + height);
        /// <summary>Maximum y.</summary>
        public float yMax => Math.Max(y, y + height);

        /// <summary>True when the point lies inside (min inclusive, max exclusive).</summary>
        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
    }
}
