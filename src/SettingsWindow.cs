using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings panel. It edits a copy of PlayerSettingsManager.Settings and applies each change as it
/// is made: the copy is written back and NotifyChanged saves the file, sets the resolution and
/// raises OnSettingsChanged (audio, run in background). The language goes through
/// LocalizationSettings.SetLanguage, which saves it.
/// </summary>
public class SettingsWindow : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown languageDropdown;
    [SerializeField] private TMP_Dropdown resolutionDropdown;
    /// <summary>
    /// Fullscreen, Borderless, Windowed: the option index is PlayerSettings.windowMode.
    /// </summary>
    [SerializeField] private TMP_Dropdown windowModeDropdown;
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider sfxSlider;
    [SerializeField] private Toggle muteToggle;
    [SerializeField] private Toggle confirmShopBuyToggle;
    [SerializeField] private Toggle playInBackgroundToggle;
    [SerializeField] private Toggle allowDyingToggle;
    [SerializeField] private Button defaultButton;
    [SerializeField] private Button closeButton;
    /// <summary>
    /// In this order: language, video section, resolution, mode, audio section, music volume, sfx
    /// volume, mute, game section, confirm shop purchase, play in background, allow dying, the
    /// Default button's text, the close button's text.
    /// </summary>
    [SerializeField] private TMP_Text[] labels;

    private static readonly (int width, int height)[] Resolutions =
        { (1280, 720), (1600, 900), (1920, 1080), (2560, 1440), (3840, 2160) };

    private PlayerSettings edited;
    private List<(int width, int height)> resolutionOptions;

    void Awake()
    {
        var ui = SharedConfig.Instance.UIStrings;
        LocalizedString[] texts =
        {
            ui.LanguageLabelText, ui.VideoSectionText, ui.ResolutionLabelText, ui.ModeLabelText,
            ui.AudioSectionText, ui.MusicVolumeLabelText, ui.SfxVolumeLabelText, ui.MuteLabelText,
            ui.GameSectionText, ui.ConfirmShopBuyLabelText, ui.PlayInBackgroundLabelText,
            ui.AllowDyingLabelText, ui.DefaultButtonText, ui.CloseButtonText
        };
        for (int i = 0; i < labels.Length; i++)
            labels[i].SetLocalized(texts[i]);

        languageDropdown.ClearOptions();
        languageDropdown.AddOptions(LocalizationSettings.LanguageNames.ToList());
        musicSlider.minValue = sfxSlider.minValue = 0f;
        musicSlider.maxValue = sfxSlider.maxValue = 100f;

        languageDropdown.onValueChanged.AddListener(v =>
        {
            // SetLanguage saves the language itself; Refresh copies it and rebuilds the window
            // mode names, which are plain strings, in the new language.
            LocalizationSettings.SetLanguage((Language)v);
            Refresh();
        });
        resolutionDropdown.onValueChanged.AddListener(v =>
        {
            (edited.resolutionWidth, edited.resolutionHeight) = resolutionOptions[v];
            Apply();
        });
        windowModeDropdown.onValueChanged.AddListener(v => { edited.windowMode = v; Apply(); });
        musicSlider.onValueChanged.AddListener(v => { edited.musicVolume = Mathf.RoundToInt(v); Apply(); });
        sfxSlider.onValueChanged.AddListener(v => { edited.sfxVolume = Mathf.RoundToInt(v); Apply(); });
        muteToggle.onValueChanged.AddListener(v => { edited.mute = v; Apply(); });
        confirmShopBuyToggle.onValueChanged.AddListener(v => { edited.confirmShopBuy = v; Apply(); });
        playInBackgroundToggle.onValueChanged.AddListener(v => { edited.playInBackground = v; Apply(); });
        allowDyingToggle.onValueChanged.AddListener(v => { edited.allowDyingFromBloodPrice = v; Apply(); });
        defaultButton.onClick.AddListener(OnDefaultClicked);
        closeButton.onClick.AddListener(() => SettingsManager.Instance.CloseSettings());
    }

    void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Takes a fresh copy of the settings and shows it without raising the controls' listeners.
    /// </summary>
    private void Refresh()
    {
        edited = PlayerSettingsManager.Instance.Settings.Clone();
        var ui = SharedConfig.Instance.UIStrings;

        languageDropdown.SetValueWithoutNotify((int)LocalizationSettings.Current);

        // A saved resolution missing from the list is offered too, so the dropdown can show it.
        var current = (edited.resolutionWidth, edited.resolutionHeight);
        resolutionOptions = Resolutions.ToList();
        if (!resolutionOptions.Contains(current))
            resolutionOptions.Add(current);
        resolutionDropdown.ClearOptions();
        resolutionDropdown.AddOptions(resolutionOptions.Select(r => $"{r.width} x {r.height}").ToList());
        resolutionDropdown.SetValueWithoutNotify(resolutionOptions.IndexOf(current));

        windowModeDropdown.ClearOptions();
        windowModeDropdown.AddOptions(new List<string> { ui.FullscreenText, ui.BorderlessText, ui.WindowedText });
        windowModeDropdown.SetValueWithoutNotify(edited.windowMode);

        musicSlider.SetValueWithoutNotify(edited.musicVolume);
        sfxSlider.SetValueWithoutNotify(edited.sfxVolume);
        muteToggle.SetIsOnWithoutNotify(edited.mute);
        confirmShopBuyToggle.SetIsOnWithoutNotify(edited.confirmShopBuy);
        playInBackgroundToggle.SetIsOnWithoutNotify(edited.playInBackground);
        allowDyingToggle.SetIsOnWithoutNotify(edited.allowDyingFromBloodPrice);
    }

    /// <summary>
    /// The manager has no setter for its settings, so the edited copy is written into its object,
    /// every field at once; NotifyChanged then saves and applies it.
    /// </summary>
    private void Apply()
    {
        var manager = PlayerSettingsManager.Instance;
        JsonConvert.PopulateObject(JsonConvert.SerializeObject(edited), manager.Settings);
        manager.NotifyChanged();
    }

    private void OnDefaultClicked()
    {
        var manager = PlayerSettingsManager.Instance;
        manager.ResetToDefaults();
        // ResetToDefaults saves and raises the event but does not set the resolution.
        manager.NotifyChanged();
        LocalizationSettings.SetLanguage((Language)manager.Settings.language);
        Refresh();
    }
}
