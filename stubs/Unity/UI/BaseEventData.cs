// A stand-in for the Unity engine (not the engine): the base of event data.
namespace UnityEngine.EventSystems
{
    /// <summary>Data passed with an event.</summary>
    public class BaseEventData
    {
        /// <summary>Creates the data for an event system.</summary>
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

        /// <summary>The event system that sent it.</summary>
        public EventSystem eventSystem { get; }
    }
}
