// A stand-in for the Unity engine (not the engine): the IEndDragHandler event interface.
namespace UnityEngine.EventSystems
{
    /// <summary>Receives the end of a drag.</summary>
    public interface IEndDragHandler : IEventSystemHandler
    {
        /// <summary>Called by ExecuteEvents.</summary>
        void OnEndDrag(PointerEventData eventData);
    }
}
