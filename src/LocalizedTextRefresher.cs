/*
 * Keeps a TMP text in sync with a LocalizedString: Bind stores it and writes it once, and while
 * the component is enabled, language or key layout changes rewrite it. SetLocalized reuses an
 * existing refresher or adds one, then binds.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_Text))]
public class LocalizedTextRefresher : MonoBehaviour
{
    private LocalizedString source;
    private TMP_Text text;

    public void Bind(LocalizedString localizedString)
    {
        source = localizedString;
        if (text == null) text = GetComponent<TMP_Text>();
        text.text = source;
    }

    private void OnEnable()
    {
        LocalizationSettings.OnLanguageChanged += Refresh;
        KeyLabelMap.OnLayoutChanged += Refresh;
        // When AddComponent enables this before Bind, both fields are still null, so this call
        // does nothing.
        Refresh();
    }

    private void OnDisable()
    {
        LocalizationSettings.OnLanguageChanged -= Refresh;
        KeyLabelMap.OnLayoutChanged -= Refresh;
    }

    private void Refresh()
    {
        if (source != null && text != null) text.text = source;
    }
}

public static class LocalizedTextExtensions
{
    public static void SetLocalized(this TMP_Text text, LocalizedString localizedString)
    {
        var refresher = text.GetComponent<LocalizedTextRefresher>();
        if (refresher == null) refresher = text.gameObject.AddComponent<LocalizedTextRefresher>();
        refresher.Bind(localizedString);
    }
}
