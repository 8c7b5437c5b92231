/*
 * Keeps this RectTransform centred inside its parent, with a width-to-height ratio clamped between
 * minAspectRatio and maxAspectRatio, by adding equal padding on two sides. Apply runs just before
 * canvases render, but only while the component is enabled and only when the parent's size has
 * changed.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class AspectRatioConstrainer : MonoBehaviour
{
    public float minAspectRatio = 16f / 9f;
    public float maxAspectRatio = 16f / 9f;

    private RectTransform rect;
    private float lastParentW;
    private float lastParentH;

    private void OnEnable()
    {
        rect = GetComponent<RectTransform>();
        Canvas.preWillRenderCanvases += Apply;
    }

    private void OnDisable()
    {
        Canvas.preWillRenderCanvases -= Apply;
    }

    private void Apply()
    {
        var parent = transform.parent as RectTransform;
        if (parent == null) return;

        float pw = parent.rect.width;
        float ph = parent.rect.height;
        if (ph == 0f) return;
        // The cached sizes start at zero, so the first call with a nonzero parent size always
        // applies the offsets.
        if (pw == lastParentW && ph == lastParentH) return;

        lastParentW = pw;
        lastParentH = ph;

        float aspect = pw / ph;
        float targetW = pw;
        float targetH = ph;

        // For example, a 2000x900 parent has an aspect of about 2.22, which is above 16/9. Then
        // targetW is 900*16/9 = 1600, so padX is 200 on each side.
        if (aspect > maxAspectRatio)
        {
            targetW = ph * maxAspectRatio;
        }
        else if (aspect < minAspectRatio)
        {
            targetH = pw / minAspectRatio;
        }

        float padX = (pw - targetW) * 0.5f;
        float padY = (ph - targetH) * 0.5f;

        rect.offsetMin = new Vector2(padX, padY);
        rect.offsetMax = new Vector2(-padX, -padY);
    }
}
