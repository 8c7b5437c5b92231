using System;
using UnityEngine;

/// <summary>
/// One text per Language, stored as one field per enum value (named after it) so a data file
/// writes {"En": "Strike"}. Converts to the text in LocalizationSettings.Current, falling back to
/// English when that text is empty.
/// </summary>
[Serializable]
public class LocalizedString
{
    public string En;
    public string Ru;
    public string Zh;
    public string De;
    public string Es;
    public string PtBr;
    public string Ja;
    public string Fr;
    public string Ko;
    public string It;
    public string Pl;
    public string Tr;

    /// <summary>
    /// The raw stored text for one language, without fallback.
    /// </summary>
    public string this[Language lang] => lang switch
    {
        Language.En => En,
        Language.Ru => Ru,
        Language.Zh => Zh,
        Language.De => De,
        Language.Es => Es,
        Language.PtBr => PtBr,
        Language.Ja => Ja,
        Language.Fr => Fr,
        Language.Ko => Ko,
        Language.It => It,
        Language.Pl => Pl,
        Language.Tr => Tr,
        _ => En,
    };

    /// <summary>
    /// A null LocalizedString converts to null.
    /// </summary>
    public static implicit operator string(LocalizedString s) => s?.ToString();

    /// <summary>
    /// Text in the current language (English when that one is empty), never null.
    /// </summary>
    public override string ToString()
    {
        string text = this[LocalizationSettings.Current];
        if (string.IsNullOrEmpty(text)) text = En;
        return text ?? string.Empty;
    }

    /// <summary>
    /// Replace on the converted text.
    /// </summary>
    public string Replace(string oldValue, string newValue) => ToString().Replace(oldValue, newValue);

    /// <summary>
    /// Equal when every language's text is equal, so a cloned asset's name equals its template's.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is not LocalizedString other) return false;
        foreach (Language lang in Enum.GetValues(typeof(Language)))
        {
            if (this[lang] != other[lang]) return false;
        }
        return true;
    }

    public override int GetHashCode() => En?.GetHashCode() ?? 0;

    public static bool operator ==(LocalizedString a, LocalizedString b) => a is null ? b is null : a.Equals(b);

    public static bool operator !=(LocalizedString a, LocalizedString b) => !(a == b);
}
