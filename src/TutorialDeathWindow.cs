using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Death banner shown when the player loses inside the tutorial battle.
/// The return button ends the run.
/// </summary>
public class TutorialDeathWindow:MonoBehaviour
{
    [SerializeField] TMP_Text messageText;
    [SerializeField] Button returnButton;
    [SerializeField] TMP_Text buttonText;

    public void Show(string message, string buttonLabel)
    {
        messageText.text = message;
        buttonText.text = buttonLabel;
        // Each Show call adds one more listener, so calling Show twice makes one click end the run
        // twice.
        returnButton.onClick.AddListener(OnReturnClicked);
    }

    void OnReturnClicked()
    {
        GameManager.Instance.EndRun(false, false);
    }
}
