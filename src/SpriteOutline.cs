using UnityEngine;

/// <summary>
/// Outline drawn around a UI image, switched with enabled. Drawing is inert here; the colour is
/// kept.
/// </summary>
public class SpriteOutline : MonoBehaviour
{
    [SerializeField] private Color color = Color.white;

    public void SetColor(Color color)
    {
        this.color = color;
    }
}
