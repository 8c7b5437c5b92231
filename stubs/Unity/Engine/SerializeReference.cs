// A stand-in for the Unity engine (not the engine): marks a field serialized polymorphically.
using System;

namespace UnityEngine
{
    /// <summary>The field is serialized by reference with its concrete type ("$type" in the data).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeReference : Attribute
    {
    }
}
