// A stand-in for the Unity engine (not the engine): the inspector header attribute.
using System;

namespace UnityEngine
{
    /// <summary>A heading above a field in the inspector (inert).</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        /// <summary>The heading text.</summary>
        public readonly string header;

        /// <summary>Creates the attribute.</summary>
        public HeaderAttribute(string header) { this.header = header; }
    }
}
