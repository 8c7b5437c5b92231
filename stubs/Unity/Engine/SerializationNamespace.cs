// A stand-in for the Unity engine (not the engine): the serialization namespace, imported by the game but unused.
namespace UnityEngine.Serialization
{
    /// <summary>Holds nothing; it makes the namespace exist for the game's using directives.</summary>
    internal static class SerializationNamespace
    {
    }
}
