// A stand-in for the Unity engine (not the engine): the base of the event interfaces.
namespace UnityEngine.EventSystems
{
    /// <summary>Marker base of every event handler interface.</summary>
    public interface IEventSystemHandler
    {
    }
}
