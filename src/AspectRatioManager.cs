using UnityEngine;

/// <summary>
/// Keeps a windowed game window within [minAspectRatio, maxAspectRatio] by setting its height
/// from its width after a resize. Full-screen modes are left alone; there AspectRatioConstrainer
/// letterboxes the UI inside the screen.
/// </summary>
public class AspectRatioManager : MonoBehaviour
{
    public float minAspectRatio = 16f / 9f;
    public float maxAspectRatio = 16f / 9f;

    void Update()
    {
        if (Screen.fullScreenMode != FullScreenMode.Windowed)
            return;

        float aspect = (float)Screen.width / Screen.height;
        int height = Mathf.RoundToInt(Screen.width / Mathf.Clamp(aspect, minAspectRatio, maxAspectRatio));
        // Comparing whole pixels keeps a rounded height from being set again every frame.
        if (height != Screen.height)
            Screen.SetResolution(Screen.width, height, FullScreenMode.Windowed);
    }
}
