// A stand-in for the Unity engine (not the engine): the inspector minimum attribute.
using System;

namespace UnityEngine
{
    /// <summary>Keeps a number field at or above a minimum in the inspector (inert).</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class MinAttribute : PropertyAttribute
    {
        /// <summary>The minimum.</summary>
        public readonly float min;

        /// <summary>Creates the attribute.</summary>
        public MinAttribute(float min) { this.min = min; }
    }
}
