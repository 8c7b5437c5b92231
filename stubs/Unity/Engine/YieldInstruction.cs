// A stand-in for the Unity engine (not the engine): the base of values a coroutine yields to wait.
namespace UnityEngine
{
    /// <summary>Base of the engine's wait instructions.</summary>
    public class YieldInstruction
    {
    }
}
