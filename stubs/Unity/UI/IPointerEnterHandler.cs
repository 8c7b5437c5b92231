// A stand-in for the Unity engine (not the engine): the IPointerEnterHandler event interface.
namespace UnityEngine.EventSystems
{
    /// <summary>Receives pointer enters.</summary>
    public interface IPointerEnterHandler : IEventSystemHandler
    {
        /// <summary>Called by ExecuteEvents.</summary>
        void OnPointerEnter(PointerEventData eventData);
    }
}
