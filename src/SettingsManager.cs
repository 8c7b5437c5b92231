using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens and closes the settings window. The window is created on first open under an overlay
/// canvas on this object (the GameManager object), so it survives scene loads.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    /// <summary>
    /// The last SettingsManager to wake.
    /// </summary>
    public static SettingsManager Instance { get; private set; }

    /// <summary>
    /// Null until the settings are first opened.
    /// </summary>
    public SettingsWindow window;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the window, instantiating PrefabRegistry.settingsWindow the first time.
    /// </summary>
    public void OpenSettings()
    {
        if (window == null)
        {
            var canvasObject = new GameObject("SettingsCanvas");
            canvasObject.transform.SetParent(transform);

            var canvas = canvasObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // Above the scene canvases, below the scene transition wipe (999).
            canvas.sortingOrder = 100;

            var scaler = canvasObject.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            canvasObject.AddComponent<GraphicRaycaster>();

            window = Instantiate(PrefabRegistry.Instance.settingsWindow, canvasObject.transform);
        }
        window.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the window; every change was already saved and applied when it was made.
    /// </summary>
    public void CloseSettings()
    {
        window.gameObject.SetActive(false);
    }
}
