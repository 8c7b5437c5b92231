// A stand-in for the Unity engine (not the engine): a one-argument event callback.
namespace UnityEngine.Events
{
    /// <summary>A callback with one argument.</summary>
    public delegate void UnityAction<T0>(T0 arg0);
}
