// A stand-in for the Unity engine (not the engine): the canvas scaler (inert).
namespace UnityEngine.UI
{
    /// <summary>Canvas scaling settings; kept, not applied.</summary>
    public class CanvasScaler : MonoBehaviour
    {
        /// <summary>Scaling modes.</summary>
        public enum ScaleMode
        {
            ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize,
        }

        [SerializeField] private ScaleMode m_UiScaleMode;
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] private float m_MatchWidthOrHeight;

        /// <summary>Scaling mode.</summary>
        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        /// <summary>Reference resolution.</summary>
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        /// <summary>0 matches width, 1 matches height.</summary>
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
    }
}
