using System;

/// <summary>
/// Tells bound texts that the keyboard layout changed, so they refresh.
/// </summary>
public static class KeyLabelMap
{
    /// <summary>
    /// Raised when the keyboard layout changes the labels, so bound texts refresh.
    /// </summary>
    public static event Action OnLayoutChanged;
}
