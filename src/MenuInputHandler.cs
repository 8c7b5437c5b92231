/*
 * Maps menu keyboard shortcuts to the menu's windows each frame: Escape closes the settings,
 * collection or class selection window, 1 to 3 switch collection tabs, O toggles settings, and C
 * toggles the collection. Update runs the handlers in a fixed order and stops at the first one
 * that reports it handled input. It ignores all keys while the demo intro panel is active.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class MenuInputHandler : MonoBehaviour
{
    public MenuController menuController;
    public DemoIntroPanel demoIntroPanel;

    void Awake()
    {
        // These lookups run in Awake and overwrite any references assigned in the inspector.
        menuController = GetComponentInChildren<MenuController>();
        demoIntroPanel = GetComponentInChildren<DemoIntroPanel>();
    }

    void Update()
    {
        if (demoIntroPanel != null && demoIntroPanel.gameObject.activeSelf)
            return;

        // A handler returning true ends this frame's input handling, so Escape outranks the tab
        // keys, which outrank settings and the collection key.
        if (HandleEscape()) return;
        if (HandleCollectionTabs()) return;
        if (HandleSettings()) return;
        HandleCollection();
    }

    bool HandleEscape()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
            return false;

        // Settings is checked first so that Escape closes it before any other window.
        if (SettingsManager.Instance.window != null && SettingsManager.Instance.window.gameObject.activeSelf)
        {
            SettingsManager.Instance.CloseSettings();
            return true;
        }

        if (menuController.collectionWindow.gameObject.activeSelf)
        {
            // Closing goes through the back button's onClick, so the same listeners run as for a
            // mouse click.
            menuController.collectionWindow.backButton.onClick.Invoke();
            return true;
        }

        if (menuController.classSelectionWindow.gameObject.activeSelf)
        {
            menuController.classSelectionWindow.backButton.onClick.Invoke();
            return true;
        }

        // Any Escape press counts as handled even when no window was open, so no later handler
        // runs that frame.
        return true;
    }

    bool HandleCollectionTabs()
    {
        if (!menuController.collectionWindow.gameObject.activeSelf)
            return false;

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            menuController.collectionWindow.SwitchTab(CollectionTab.Cards);
            return true;
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            menuController.collectionWindow.SwitchTab(CollectionTab.Classes);
            return true;
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            menuController.collectionWindow.SwitchTab(CollectionTab.Artifacts);
            return true;
        }

        return false;
    }

    bool HandleSettings()
    {
        if (!Input.GetKeyDown(KeyCode.O))
            return false;

        if (SettingsManager.Instance.window != null && SettingsManager.Instance.window.gameObject.activeSelf)
        {
            SettingsManager.Instance.CloseSettings();
            return true;
        }

        // Settings opens only from the main buttons screen; O pressed anywhere else falls through
        // and returns false.
        if (menuController.mainButtons.activeSelf)
        {
            SettingsManager.Instance.OpenSettings();
            return true;
        }

        return false;
    }

    void HandleCollection()
    {
        // This handler returns nothing and runs last, so C is read only when no earlier handler
        // consumed the frame.
        if (Input.GetKeyDown(KeyCode.C))
        {
            if (menuController.collectionWindow.gameObject.activeSelf)
            {
                menuController.collectionWindow.backButton.onClick.Invoke();
            }
            else if (menuController.mainButtons.activeSelf)
            {
                menuController.collectionButton.onClick.Invoke();
            }
        }
    }
}
