// A stand-in for the Unity engine (not the engine): a parameterless event callback.
namespace UnityEngine.Events
{
    /// <summary>A callback without arguments.</summary>
    public delegate void UnityAction();
}
