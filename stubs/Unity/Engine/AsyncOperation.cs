// A stand-in for the Unity engine (not the engine): an operation a coroutine can wait for.
namespace UnityEngine
{
    /// <summary>A coroutine yielding this waits until <see cref="isDone"/>.</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>Whether the operation finished.</summary>
        public virtual bool isDone => true;
    }
}
