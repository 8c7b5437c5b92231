using System;

/// <summary>
/// The language texts are shown in. The choice is kept in PlayerSettings.language and applied
/// when the player settings load.
/// </summary>
public static class LocalizationSettings
{
    /// <summary>
    /// Set by SetLanguage, and by PlayerSettingsManager when settings are applied.
    /// </summary>
    public static Language Current { get; internal set; }

    /// <summary>
    /// Display names in Language enum order, so a dropdown index casts to the Language.
    /// </summary>
    public static readonly string[] LanguageNames =
    {
        "English", "Русский", "中文", "Deutsch", "Español", "Português (Brasil)",
        "日本語", "Français", "한국어", "Italiano", "Polski", "Türkçe",
    };

    /// <summary>
    /// Raised after SetLanguage so bound texts refresh.
    /// </summary>
    public static event Action OnLanguageChanged;

    /// <summary>
    /// Switches the language, saves it in the player settings and notifies listeners.
    /// </summary>
    public static void SetLanguage(Language lang)
    {
        Current = lang;
        PlayerSettingsManager.Instance.Settings.language = (int)lang;
        PlayerSettingsManager.Instance.Save();
        OnLanguageChanged?.Invoke();
    }
}
