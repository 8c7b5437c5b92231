// A stand-in for the Unity engine (not the engine): a list of parameterless listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>An event whose listeners run in the order they were added.</summary>
    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new();

        /// <summary>Adds a listener.</summary>
        public void AddListener(UnityAction call) => calls.Add(call);

        /// <summary>Removes a listener.</summary>
        public void RemoveListener(UnityAction call) => calls.Remove(call);

        /// <summary>Removes every listener.</summary>
        public void RemoveAllListeners() => calls.Clear();

        /// <summary>Calls every listener.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}
