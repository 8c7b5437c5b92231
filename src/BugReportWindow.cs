using System.Collections;
using System.Text;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Bug report form: a severity, a message that starts from the DebugConfig template, and Submit,
/// which posts the report with the ErrorContext trail, the combat log to
/// DebugConfig.DiscordWebhookUrl. The window closes on success; on failure the Submit button shows
/// FailedButtonFormat and can be pressed again.
/// </summary>
public class BugReportWindow : MonoBehaviour
{
    /// <summary>
    /// One per BugSeverity, in enum order; each also carries a Button.
    /// </summary>
    [SerializeField] private BugReportButtonTooltip[] severityButtons;
    [SerializeField] private TMP_InputField messageInput;
    /// <summary>
    /// Its child TMP_Text shows Submit, Sending or the failure.
    /// </summary>
    [SerializeField] private Button submitButton;
    [SerializeField] private Button closeButton;

    private BugSeverity severity;
    private TMP_Text submitText;

    void Awake()
    {
        for (int i = 0; i < severityButtons.Length; i++)
        {
            var buttonSeverity = (BugSeverity)i;
            severityButtons[i].GetComponent<Button>().onClick.AddListener(() => SelectSeverity(buttonSeverity));
        }
        submitText = submitButton.GetComponentInChildren<TMP_Text>();
        submitButton.onClick.AddListener(() => StartCoroutine(Submit()));
        closeButton.onClick.AddListener(() => gameObject.SetActive(false));
    }

    /// <summary>
    /// Shows a fresh form: Normal severity, the template message and the Submit label.
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
        var debug = SharedConfig.Instance.Debug;
        LocalizedString[] tooltips = { debug.CriticalTooltip, debug.NormalTooltip, debug.MinorTooltip };
        for (int i = 0; i < severityButtons.Length; i++)
            severityButtons[i].SetText(((BugSeverity)i).ToString(), tooltips[i]);

        SelectSeverity(BugSeverity.Normal);
        messageInput.text = (string)debug.TemplateStart + "\n" + (string)debug.TemplateMessage;
        submitText.text = debug.SubmitButtonText;
        submitButton.interactable = true;
    }

    /// <summary>
    /// The chosen severity's button is the one that cannot be clicked.
    /// </summary>
    private void SelectSeverity(BugSeverity value)
    {
        severity = value;
        for (int i = 0; i < severityButtons.Length; i++)
            severityButtons[i].GetComponent<Button>().interactable = i != (int)value;
    }

    private IEnumerator Submit()
    {
        var debug = SharedConfig.Instance.Debug;
        submitButton.interactable = false;
        submitText.text = debug.SendingButtonText;

        string json = JsonConvert.SerializeObject(new
        {
            // A Discord webhook shows the "content" field as the message.
            content = messageInput.text,
            severity = severity.ToString(),
            trail = ErrorContext.GetTrail(),
            combatLog = CombatLog.ReadFromDisk()
        });

        using UnityWebRequest req = UnityWebRequest.Put(debug.DiscordWebhookUrl, Encoding.UTF8.GetBytes(json));
        req.method = UnityWebRequest.kHttpVerbPOST;
        req.SetRequestHeader("Content-Type", "application/json");
        yield return req.SendWebRequest();

        if (req.result == UnityWebRequest.Result.Success)
        {
            gameObject.SetActive(false);
        }
        else
        {
            submitText.text = string.Format(debug.FailedButtonFormat, req.error);
            submitButton.interactable = true;
        }
    }
}
