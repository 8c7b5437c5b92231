// A stand-in for the Unity engine (not the engine): the operation a coroutine yields on while a request runs.
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>Done when the background send of its request has finished.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly Task task;

        internal UnityWebRequestAsyncOperation(Task task) => this.task = task;

        /// <summary>True once the answer or the error is in. While the request runs, each poll waits up to one
        /// frame's worth of real time (16 ms), so simulated frames cannot outrun the network and the timeout.</summary>
        public override bool isDone => task.Wait(16);
    }
}
