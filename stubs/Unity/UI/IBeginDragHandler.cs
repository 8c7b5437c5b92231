// A stand-in for the Unity engine (not the engine): the IBeginDragHandler event interface.
namespace UnityEngine.EventSystems
{
    /// <summary>Receives the start of a drag.</summary>
    public interface IBeginDragHandler : IEventSystemHandler
    {
        /// <summary>Called by ExecuteEvents.</summary>
        void OnBeginDrag(PointerEventData eventData);
    }
}
