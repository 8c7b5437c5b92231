// A stand-in for the Unity engine (not the engine): the inspector tooltip attribute.
using System;

namespace UnityEngine
{
    /// <summary>A hover text for a field in the inspector (inert).</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TooltipAttribute : PropertyAttribute
    {
        /// <summary>The tooltip text.</summary>
        public readonly string tooltip;

        /// <summary>Creates the attribute.</summary>
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
}
