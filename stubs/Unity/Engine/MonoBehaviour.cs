// A stand-in for the Unity engine (not the engine): the base of game scripts, with coroutines.
using System.Collections;

namespace UnityEngine
{
    /// <summary>The base of game scripts: lifecycle messages by name, and coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield, then resumes it each frame as its yields allow.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);

        /// <summary>Stops a coroutine started by this behaviour.</summary>
        public void StopCoroutine(Coroutine routine) => routine.done = true;
    }
}
