// A stand-in for the Unity engine (not the engine): padding of a layout group.
using System;

namespace UnityEngine
{
    /// <summary>Left/right/top/bottom offsets.</summary>
    [Serializable]
    public class RectOffset
    {
        /// <summary>Left offset.</summary>
        public int left;
        /// <summary>Right offset.</summary>
        public int right;
        /// <summary>Top offset.</summary>
        public int top;
        /// <summary>Bottom offset.</summary>
        public int bottom;

        /// <summary>All zero.</summary>
        public RectOffset() { }
        /// <summary>Creates the offsets.</summary>
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

        /// <summary>left + right.</summary>
        public int horizontal => left + right;
    }
}
