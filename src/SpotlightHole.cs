using UnityEngine;

/// <summary>
/// A rotated rectangular opening in the tutorial spotlight overlay.
/// </summary>
public struct SpotlightHole
{
    public Vector2 center;
    public Vector2 halfSize;
    public float angleRad;

    public SpotlightHole(Vector2 center, Vector2 halfSize, float angleRad)
    {
        this.center = center;
        this.halfSize = halfSize;
        this.angleRad = angleRad;
    }

    public bool Contains(Vector2 point)
    {
        // Rotate the point into the hole's local space
        Vector2 offset = point - center;
        // Rotating by the negative angle undoes the hole's rotation, so the test below becomes
        // axis-aligned.
        float sin = Mathf.Sin(-angleRad);
        float cos = Mathf.Cos(-angleRad);
        Vector2 local = new Vector2(offset.x * cos - offset.y * sin, offset.x * sin + offset.y * cos);
        // Edges count as inside. Example: halfSize (50,20) contains the offset (50,0).
        return Mathf.Abs(local.x) <= halfSize.x && Mathf.Abs(local.y) <= halfSize.y;
    }
}
