// A stand-in for the Unity engine (not the engine): a wait that lasts while keepWaiting is true.
namespace UnityEngine
{
    /// <summary>A coroutine yielding this waits while <see cref="keepWaiting"/> is true.</summary>
    public abstract class CustomYieldInstruction
    {
        /// <summary>Whether the coroutine keeps waiting.</summary>
        public abstract bool keepWaiting { get; }
    }
}
