/*
 * Turns the in-run menu button into an opener for an overlay spawned from a prefab beside it,
 * offering settings, save-and-back and abandon-run. On Start it takes the nearest parent Canvas
 * and picks the exit callback from a BattleManager there, or else from a MapManager, then builds
 * the overlay and hides it. Opening swaps the button out for the overlay. Clicking the overlay
 * background swaps them back.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class RunMenuPanel : MonoBehaviour
{
    Button menuButton;
    public GameObject overlay;

    System.Action onSaveAndBack;

    void Start()
    {
        menuButton = GetComponent<Button>();
        menuButton.onClick.AddListener(OpenMenu);

        // If that canvas holds neither manager, onSaveAndBack stays null and save-and-back does
        // nothing.
        Transform root = transform.GetComponentInParent<Canvas>().transform;

        BattleManager battleManager = root.GetComponent<BattleManager>();
        if (battleManager != null)
            onSaveAndBack = () => battleManager.ExitToMenu();
        else
        {
            MapManager mapManager = root.GetComponent<MapManager>();
            if (mapManager != null)
                onSaveAndBack = () => mapManager.ExitToMenu();
        }

        SpawnOverlay();
    }

    void SpawnOverlay()
    {
        overlay = Instantiate(PrefabRegistry.Instance.runMenuOverlay, transform.parent);
        // The overlay becomes the sibling right after this button. Later siblings draw on top, so
        // the overlay covers the button and everything before it.
        overlay.transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);

        // These child paths are fixed strings. Renaming the objects in the prefab makes Find
        // return null and this setup fail.
        Button backgroundButton = overlay.transform.Find("Background").GetComponent<Button>();
        Button settingsButton = overlay.transform.Find("Panel/SettingsButton").GetComponent<Button>();
        Button saveAndBackButton = overlay.transform.Find("Panel/SaveAndBackButton").GetComponent<Button>();
        Button abandonRunButton = overlay.transform.Find("Panel/AbandonRunButton").GetComponent<Button>();

        backgroundButton.onClick.AddListener(CloseMenu);
        settingsButton.onClick.AddListener(OnSettingsClicked);
        saveAndBackButton.onClick.AddListener(OnSaveAndBackClicked);
        abandonRunButton.onClick.AddListener(OnAbandonRunClicked);

        // Localize labels
        UIStringsConfig strings = SharedConfig.Instance.UIStrings;
        settingsButton.GetComponentInChildren<TMP_Text>().SetLocalized(strings.SettingsText);
        saveAndBackButton.GetComponentInChildren<TMP_Text>().SetLocalized(strings.SaveAndBackButtonText);
        abandonRunButton.GetComponentInChildren<TMP_Text>().SetLocalized(strings.AbandonRunButtonText);
        // Hidden only after the labels are set: hidden children are not found.
        overlay.SetActive(false);
    }

    public void OpenMenu()
    {
        gameObject.SetActive(false);
        // Hiding the button while the overlay is open stops it from being clicked again until
        // CloseMenu restores it.
        overlay.SetActive(true);
    }

    public void CloseMenu()
    {
        overlay.SetActive(false);
        gameObject.SetActive(true);
    }

    void OnSettingsClicked()
    {
        SettingsManager.Instance.OpenSettings();
    }

    void OnSaveAndBackClicked()
    {
        onSaveAndBack?.Invoke();
    }

    void OnAbandonRunClicked()
    {
        GameManager.Instance.EndRun(false, true);
    }
}
