/*
 * Sets up the main menu when the scene starts: it fills the button labels from the shared UI
 * strings, shows the app version, wires each button to a handler and shows the continue button
 * only when the save system reports a valid save. Play and collection hide the main button group
 * and open a window, passing an onBack callback that re-enables the group. Continue, settings and
 * quit hand off to game-wide singletons or to Application.Quit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    [SerializeField] public GameObject mainButtons;
    [SerializeField] public Button playButton;
    [SerializeField] public Button continueButton;
    [SerializeField] public Button quitButton;
    [SerializeField] public Button settingsButton;
    [SerializeField] public Button collectionButton;
    [SerializeField] public ClassSelectionWindow classSelectionWindow;
    [SerializeField] public CollectionWindow collectionWindow;
    [SerializeField] TMP_Text versionText;
    [SerializeField] public DemoIntroPanel demoIntroPanel;

    // Labels
    [Header("Button Labels")]
    [SerializeField] TMP_Text playButtonText;
    [SerializeField] TMP_Text continueButtonText;
    [SerializeField] TMP_Text quitButtonText;
    [SerializeField] TMP_Text settingsButtonText;
    [SerializeField] TMP_Text collectionButtonText;

    void Start()
    {
        // Each label below is optional. A missing TMP_Text is skipped by Unity's implicit bool
        // check, which is also false for destroyed objects.
        UIStringsConfig strings = SharedConfig.Instance.UIStrings;
        // Localize button texts
        if (playButtonText)
            playButtonText.SetLocalized(strings.NewRunButtonText);
        if (continueButtonText)
            continueButtonText.SetLocalized(strings.ContinueRunButtonText);
        if (quitButtonText)
            quitButtonText.SetLocalized(strings.QuitButtonText);
        if (settingsButtonText)
            settingsButtonText.SetLocalized(strings.SettingsText);
        if (collectionButtonText)
            collectionButtonText.SetLocalized(strings.CollectionButtonText);
        
        // Set version number
        versionText.text = GameManager.AppVersion;
        
        // versionText and playButton have no null check, unlike the optional buttons below, so
        // both must be assigned in the inspector.
        playButton.onClick.AddListener(OnPlayClicked);
        
        if (continueButton != null)
        {
            continueButton.onClick.AddListener(OnContinueClicked);
            // Show continue button only if there's a valid save
            bool hasSave = SaveManager.Instance.HasValidSave;
            // The whole GameObject is hidden when there is no valid save, not just made
            // non-interactable. The listener added above stays attached either way.
            continueButton.gameObject.SetActive(hasSave);
            
            // Log if we loaded from backup
            if (SaveManager.Instance.LoadedFromBackup)
            {
                // The backup fallback is only written to the console. Nothing in the menu reflects
                // it.
                Debug.LogWarning("Previous save was corrupted - loaded from backup. Some progress may be lost.");
            }
        }
        
        if (quitButton != null)
        {
            quitButton.onClick.AddListener(OnQuitClicked);
        }
        
        if (settingsButton != null)
        {
            settingsButton.onClick.AddListener(OnSettingsClicked);
        }

        if (collectionButton != null)
        {
            collectionButton.onClick.AddListener(OnCollectionClicked);
        }

        // Show demo intro panel
        if (demoIntroPanel != null)
        {
            // When assigned, the intro panel is shown on every menu start, after all buttons are
            // wired.
            demoIntroPanel.Show();
        }
    }

    void OnPlayClicked()
    {
        mainButtons.SetActive(false);
        // The class and tutorial flag chosen in the window go unchanged to
        // GameManager.StartNewGame. The back path only restores the main buttons.
        classSelectionWindow.Show(
            onStartRun: (selectedClass, isTutorial) => GameManager.Instance.StartNewGame(selectedClass, isTutorial),
            onBack: () => mainButtons.SetActive(true)
        );
    }

    void OnContinueClicked()
    {
        GameManager.Instance.ContinueGame();
    }

    void OnCollectionClicked()
    {
        mainButtons.SetActive(false);
        collectionWindow.Show(
            onBack: () => mainButtons.SetActive(true)
        );
    }

    void OnSettingsClicked()
    {
        SettingsManager.Instance.OpenSettings();
    }


    void OnQuitClicked()
    {
        // Application.Quit does nothing in the Unity editor and on some platforms, such as web
        // builds.
        Application.Quit();
    }
}
