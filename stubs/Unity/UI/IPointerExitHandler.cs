// A stand-in for the Unity engine (not the engine): the IPointerExitHandler event interface.
namespace UnityEngine.EventSystems
{
    /// <summary>Receives pointer exits.</summary>
    public interface IPointerExitHandler : IEventSystemHandler
    {
        /// <summary>Called by ExecuteEvents.</summary>
        void OnPointerExit(PointerEventData eventData);
    }
}
