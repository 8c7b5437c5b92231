using UnityEngine;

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
            // Above the scene canvases, below the scene transition wipe (999).
            var canvas = OverlayCanvas.Create("SettingsCanvas", transform, 100);
            window = Instantiate(PrefabRegistry.Instance.settingsWindow, canvas);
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
