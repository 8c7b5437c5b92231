using UnityEngine;

/// <summary>
/// Marker component for objects that should be left out of UI effects.
/// </summary>
public class ExcludeFromUIEffects : MonoBehaviour
{
}
