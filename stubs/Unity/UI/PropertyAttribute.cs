// A stand-in for the Unity engine (not the engine): base of the inspector field attributes.
using System;

namespace UnityEngine
{
    /// <summary>Base class of inspector attributes on fields (inert).</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
        /// <summary>Drawing order in the inspector.</summary>
        public int order { get; set; }
    }
}
