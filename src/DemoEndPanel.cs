using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window displaying the Thanks for playing message at the end of the demo.
/// </summary>
public class DemoEndPanel : MonoBehaviour
{
    /// <summary>
    /// Displays the DemoEndPanel and forces the Run to end when the Exit button is clicked.
    /// </summary>
    public void Show()
    {
        // Shown first: the child texts below are found only on active objects.
        gameObject.SetActive(true);
        // Relies on children named Window and ExitButton; Find returns null if either is renamed.
        var window = transform.Find("Window");
        var exitButton = window.Find("ExitButton").GetComponent<Button>();
        // Show can be called repeatedly, so old listeners are removed to keep EndRun from firing
        // more than once.
        exitButton.onClick.RemoveAllListeners();
        exitButton.onClick.AddListener(() =>
        {
            GameManager.Instance.EndRun(victory: false, abandoned: true);
        });

        var ui = SharedConfig.Instance.UIStrings;

        // Takes the first TMP_Text under Window, which may sit inside the button if the hierarchy
        // order changes.
        var bodyText = window.GetComponentInChildren<TMPro.TMP_Text>();
        if (bodyText)
            bodyText.SetLocalized(ui.DemoEndText);

        var btnText = exitButton.GetComponentInChildren<TMPro.TMP_Text>();
        btnText.SetLocalized(ui.ExitButtonText);
    }
}
