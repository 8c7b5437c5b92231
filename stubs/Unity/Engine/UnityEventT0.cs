// A stand-in for the Unity engine (not the engine): a list of one-argument listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>An event with one argument whose listeners run in the order they were added.</summary>
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new();

        /// <summary>Adds a listener.</summary>
        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        /// <summary>Removes a listener.</summary>
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);

        /// <summary>Removes every listener.</summary>
        public void RemoveAllListeners() => calls.Clear();

        /// <summary>Calls every listener with the argument.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}
