using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Introduction panel explaining the purpose of the demo.
/// </summary>
public class DemoIntroPanel : MonoBehaviour
{
    public TMP_Text bodyText; // Assign your introduction text here
    public Button okButton;
    public TMP_Text okButtonText; // Assign your button text here
    public Button wishlistButton;
    public TMP_Text wishlistButtonText;
    public TMP_Dropdown languageDropdown;

    static bool shownThisSession = false;

    /// <summary>
    /// Resets the static at startup so it is not carried over when domain reload is disabled in the
    /// editor.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetStatics()
    {
        shownThisSession = false;
    }

    public void Show()
    {
        // The panel appears at most once per play session.
        if (shownThisSession) return; // Already shown this session
        shownThisSession = true; // Mark as shown for this session
            
        languageDropdown.ClearOptions();
        languageDropdown.AddOptions(
            LocalizationSettings.LanguageNames.ToList()
        );
        // Dropdown indices must match the Language enum order used by LanguageNames.
        languageDropdown.SetValueWithoutNotify((int)LocalizationSettings.Current);
        
        // Set without notifying so that initializing the selection does not trigger a language
        // change.
        languageDropdown.onValueChanged.AddListener(v => {
            LocalizationSettings.SetLanguage((Language)v);
        });
        
        var ui = SharedConfig.Instance.UIStrings;
        bodyText.SetLocalized(ui.DemoIntroText);
        okButtonText.SetLocalized(ui.DemoIntroOkText);
        wishlistButtonText.SetLocalized(ui.DemoWishlistText);

        // Added on each call, but the early return above keeps this to one call per session.
        okButton.onClick.AddListener(() => gameObject.SetActive(false));
        wishlistButton.interactable = false; // Disable wishlist button for now, since we don't have a link to Steam yet
        gameObject.SetActive(true);
    }
}
