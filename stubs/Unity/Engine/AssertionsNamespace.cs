// A stand-in for the Unity engine (not the engine): the assertion namespace, imported by the game but unused.
namespace UnityEngine.Assertions
{
    /// <summary>Holds nothing; it makes the namespace exist for the game's using directives.</summary>
    internal static class AssertionsNamespace
    {
    }
}
