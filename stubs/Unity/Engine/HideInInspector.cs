// A stand-in for the Unity engine (not the engine): an inspector attribute with no effect here.
using System;

namespace UnityEngine
{
    /// <summary>Hides a field in the inspector; the field stays serialized.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
