using System;
using UnityEngine;

[Serializable]
public abstract class AbstractHighlightSelector
{
    public SpotlightShape shape;

    public float radiusPadding;

    /// <summary>Resolve the target's RectTransform (or null if not yet available).</summary>
    public abstract RectTransform Resolve();

    /// <summary>
    /// Populate world-space metrics for a rectangular shape.
    /// Default implementation reads the resolved RectTransform's rect / lossyScale / rotation.
    /// </summary>
    public virtual void GetWorldRect(out Vector2 center, out Vector2 halfSize, out float angleDeg)
    {
        // Assumes Resolve returns non-null; subclasses may return null, so check before calling.
        var rt = Resolve();
        var rect = rt.rect;
        var scale = rt.lossyScale;
        center = rt.TransformPoint(rect.center);
        // The absolute value of the scale keeps half-sizes positive when an axis is mirrored.
        halfSize = new Vector2(rect.width * Mathf.Abs(scale.x), rect.height * Mathf.Abs(scale.y)) * 0.5f;
        angleDeg = rt.eulerAngles.z;
    }
}
