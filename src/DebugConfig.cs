/*
 * Asset of settings for bug reporting and run statistics: a webhook URL, a hotkey defaulting to B,
 * localized template, button and severity tooltip texts, and a stats endpoint with its key.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DebugConfig", menuName = "Game/Configs/Debug Config")]
public class DebugConfig : ScriptableObject
{
    public string DiscordWebhookUrl;
    public KeyCode BugReportHotkey = KeyCode.B;

    [Header("Bug Report - Template")]
    public LocalizedString TemplateStart;
    [LocalizedTextArea(5, 10)]
    public LocalizedString TemplateMessage;

    [Header("Bug Report - Button")]
    public LocalizedString SubmitButtonText;
    public LocalizedString SendingButtonText;
    public LocalizedString FailedButtonFormat;

    [Header("Bug Report - Severity Tooltips")]
    public LocalizedString CriticalTooltip;
    public LocalizedString NormalTooltip;
    public LocalizedString MinorTooltip;

    [Header("Run Stats")]
    public string StatsEndpointUrl;
    public string StatsApiKey;
}
