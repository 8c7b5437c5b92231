using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Labels for keys named in texts as "{key:Name}". A name with no label is shown as itself.
/// </summary>
public static class KeyLabelMap
{
    static readonly Regex KeyPattern = new Regex(@"\{key:([^}]+)\}", RegexOptions.Compiled);

    static readonly Dictionary<string, string> labels = new Dictionary<string, string>
    {
        { "Escape", "Esc" },
        { "Return", "Enter" },
        { "Space", "Space" },
    };

    /// <summary>
    /// Raised when the keyboard layout changes the labels, so bound texts refresh.
    /// </summary>
    public static event Action OnLayoutChanged;

    /// <summary>
    /// Replaces every "{key:Name}" token in the text with the key's label.
    /// </summary>
    public static string Apply(string text)
    {
        if (text.IndexOf("{key:", StringComparison.Ordinal) < 0) return text;
        return KeyPattern.Replace(text, m => labels.TryGetValue(m.Groups[1].Value, out string label) ? label : m.Groups[1].Value);
    }
}
