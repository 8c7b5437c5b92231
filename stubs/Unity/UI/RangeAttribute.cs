// A stand-in for the Unity engine (not the engine): the inspector slider range attribute.
using System;

namespace UnityEngine
{
    /// <summary>Limits a number field to a range in the inspector (inert).</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class RangeAttribute : PropertyAttribute
    {
        /// <summary>Lower bound.</summary>
        public readonly float min;
        /// <summary>Upper bound.</summary>
        public readonly float max;

        /// <summary>Creates the attribute.</summary>
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
