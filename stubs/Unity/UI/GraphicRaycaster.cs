// A stand-in for the Unity engine (not the engine): the canvas raycaster marker.
namespace UnityEngine.UI
{
    /// <summary>Marks a canvas as raycast by the EventSystem (inert).</summary>
    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
