// A stand-in for the Unity engine (not the engine): declares a component that AddComponent adds first.
using System;

namespace UnityEngine
{
    /// <summary>AddComponent of the marked type first adds the required component when missing
    /// (RectTransform replaces the plain Transform).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>The required component type.</summary>
        public Type m_Type0;

        /// <summary>Requires <paramref name="requiredComponent"/>.</summary>
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}
