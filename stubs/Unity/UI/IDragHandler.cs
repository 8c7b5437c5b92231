// A stand-in for the Unity engine (not the engine): the IDragHandler event interface.
namespace UnityEngine.EventSystems
{
    /// <summary>Receives drag moves.</summary>
    public interface IDragHandler : IEventSystemHandler
    {
        /// <summary>Called by ExecuteEvents.</summary>
        void OnDrag(PointerEventData eventData);
    }
}
