using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the bug report window on DebugConfig.BugReportHotkey, anywhere in the game. The window is
/// created on first use under an overlay canvas on this object (the GameManager object), so it
/// survives scene loads.
/// </summary>
public class BugReportManager : MonoBehaviour
{
    private BugReportWindow window;

    void Update()
    {
        if (!Input.GetKeyDown(SharedConfig.Instance.Debug.BugReportHotkey))
            return;
        // Ignored while the window is open, so typing the hotkey's letter does not reset the form.
        if (window != null && window.gameObject.activeSelf)
            return;

        if (window == null)
        {
            var canvasObject = new GameObject("BugReportCanvas");
            canvasObject.transform.SetParent(transform);

            var canvas = canvasObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // Above the settings window, below the scene transition wipe (999).
            canvas.sortingOrder = 200;

            var scaler = canvasObject.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            canvasObject.AddComponent<GraphicRaycaster>();

            window = Instantiate(PrefabRegistry.Instance.bugReportWindow, canvasObject.transform);
        }
        window.Open();
    }
}
