/*
 * Caches this object's required Image component when Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TargetingLine : MonoBehaviour
{
    public Image image;

    public void Awake()
    {
        // Replaces any Image assigned in the Inspector.
        image = GetComponent<Image>();
    }
}
