// A stand-in for the Unity engine (not the engine): the IPointerClickHandler event interface.
namespace UnityEngine.EventSystems
{
    /// <summary>Receives pointer clicks.</summary>
    public interface IPointerClickHandler : IEventSystemHandler
    {
        /// <summary>Called by ExecuteEvents.</summary>
        void OnPointerClick(PointerEventData eventData);
    }
}
