// A stand-in for the Unity engine (not the engine): marks a non-public field as serialized.
using System;

namespace UnityEngine
{
    /// <summary>The field is serialized (loaded from data, copied by Instantiate) although not public.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
