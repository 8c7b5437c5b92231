// A stand-in for the Unity engine (not the engine): the base of interactive UI controls.
namespace UnityEngine.UI
{
    /// <summary>A control that can be made non-interactable, directly or by a parent CanvasGroup.</summary>
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        /// <summary>Whether the control accepts input.</summary>
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>True when interactable, active and enabled, and no parent CanvasGroup forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable || !isActiveAndEnabled) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group == null || !group.enabled) continue;
                if (!group.interactable) return false;
            }
            return true;
        }
    }
}
