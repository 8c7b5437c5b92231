using UnityEngine;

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
            // Above the settings window, below the scene transition wipe (999).
            var canvas = OverlayCanvas.Create("BugReportCanvas", transform, 200);
            window = Instantiate(PrefabRegistry.Instance.bugReportWindow, canvas);
        }
        window.Open();
    }
}
