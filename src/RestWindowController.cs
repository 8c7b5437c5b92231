/*
 * Runs a rest stop: showing it heals a twentieth of maximum blood at once, then offers a larger
 * heal, one card upgrade and one card removal, each usable once. The player may take one action,
 * or two when the run's extra-action flag is set. Each action ends in ActionCompleted, which saves
 * and then either closes the window or refreshes the buttons, and Close hides the window and
 * invokes the caller's onCompleted. Outside standalone mode progress is saved as RestSaveData so
 * RestoreFromSave can rebuild the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

/// <summary>
/// Controls the rest window UI — between 1 and 2 mutually exclusive healing, upgrading and destroying actions.
/// </summary>
public class RestWindowController : MonoBehaviour
{
    public TMP_Text descriptionText;
    public Button healButton;
    public Button upgradeButton;
    public Button removeButton;
    public Button leaveButton;

    [Header("Labels")]
    [SerializeField] private TMP_Text titleText;
    [SerializeField]
    private TMP_Text upgradeButtonText;
    [SerializeField]
    private TMP_Text removeButtonText;
    [SerializeField] private TMP_Text leaveButtonText;

    public MapManager mapManager;
    public DeckViewWindow deckViewWindow;
    public RunData runData;
    public Action onCompleted;

    public int healMoreAmount;

    public string baseDescriptionText;

    public int actionsRemaining;
    public bool healUsed;
    public bool upgradeUsed;
    public bool removeUsed;
    
    public void Initialize(MapManager mapManager, DeckViewWindow deckViewWindow)
    {
        this.mapManager = mapManager;
        this.deckViewWindow = deckViewWindow;
    }

    private void Awake()
    {
        // The description authored in the scene is captured once, so each Show or restore appends
        // the heal line to it rather than to a previous heal line.
        baseDescriptionText = descriptionText.text;
        UIStringsConfig ui = SharedConfig.Instance.UIStrings;
        if (titleText)
        {
            titleText.SetLocalized(ui.RestTitleText);
        }

        if (upgradeButtonText)
        {
            upgradeButtonText.text = $"[{ui.UpgradeCardActionText}] {ui.RestReforgeText}";
        }

        if (removeButtonText)
        {
            removeButtonText.text = $"[{ui.RemoveCardActionText}] {ui.RestReflectText}";
        }

        if (leaveButtonText)
        {
            leaveButtonText.SetLocalized(ui.RestLeaveButtonText);
        }
    }

    private void Start()
    {
        healButton.onClick.AddListener(OnHealClicked);
        upgradeButton.onClick.AddListener(OnUpgradeClicked);
        removeButton.onClick.AddListener(OnRemoveClicked);
        leaveButton.onClick.AddListener(OnLeaveClicked);
    }

    public void Show(RunData runData, Action onCompleted)
    {
        this.onCompleted = onCompleted;
        this.runData = runData;
        gameObject.SetActive(true);

        // Integer division rounds down: with maximumBlood 95 the opening heal is 4, and below 20
        // it is 0.
        int healAmount = runData.maximumBlood / 20;
        runData.GainBlood(healAmount);

        UIStringsConfig ui = SharedConfig.Instance.UIStrings;

        descriptionText.text = baseDescriptionText + ui.RestHealDescriptionFormat.Replace("{0}", healAmount.ToString());

        // The optional heal gives a fifth of maximum blood, rounded down, for example 19 for 95.
        healMoreAmount = runData.maximumBlood / 5;
        healButton.GetComponentInChildren<TMP_Text>().text = ui.RestHealButtonFormat.Replace("{0}", healMoreAmount.ToString());

        // This counts actions left, not buttons; with two actions the player still cannot repeat
        // one, because each used flag disables its own button.
        actionsRemaining = runData.restExtraAction ? 2 : 1;
        healUsed = false;
        upgradeUsed = false;
        removeUsed = false;
        UpdateButtonStates();
        // The saved state records initialHealApplied, and RestoreFromSave never calls GainBlood,
        // so a reload does not repeat the opening heal.
        SaveRestState();
    }

    private void UpdateButtonStates()
    {
        healButton.interactable = !healUsed;
        // Upgrade needs at least one card whose template has an upgraded version; removal only
        // needs a non-empty deck.
        upgradeButton.interactable = !upgradeUsed && HasUpgradableCards();
        removeButton.interactable = !removeUsed && runData.metaDeck.Count > 0;
    }

    private bool HasUpgradableCards()
    {
        foreach (RuntimeCard card in runData.metaDeck)
        {
            if (card.template.UpgradedVersion != null) return true;
        }
        return false;
    }

    private void ActionCompleted()
    {
        actionsRemaining--;
        // The run is saved after every action, but the rest state is saved again only while the
        // window stays open.
        Save();
        if (actionsRemaining <= 0)
        {
            Close();
        }
        else
        {
            UpdateButtonStates();
            SaveRestState();
        }
    }

    private void OnHealClicked()
    {
        healUsed = true;
        runData.GainBlood(healMoreAmount);
        ActionCompleted();
    }

    private void OnUpgradeClicked()
    {
        // upgradeUsed is set only when the deck view window calls back, and every card it returns
        // is upgraded, though one is asked for here.
        deckViewWindow.ShowUpgrade(1, runData.metaDeck, selectedCards =>
        {
            upgradeUsed = true;
            foreach (RuntimeCard card in selectedCards)
            {
                runData.UpgradeCard(card);
            }
            ActionCompleted();
        });
    }

    private void OnRemoveClicked()
    {
        deckViewWindow.ShowRemove(1, runData.metaDeck, selectedCards =>
        {
            removeUsed = true;
            foreach (RuntimeCard card in selectedCards)
            {
                runData.RemoveCard(card);
            }
            ActionCompleted();
        });
    }
    
    private void OnLeaveClicked()
    {
        // Leaving saves the run and closes without spending an action.
        Save();
        Close();
    }
    
    private void Close()
    {
        gameObject.SetActive(false);
        onCompleted?.Invoke();
    }
    
    private void Save()
    {
        if (mapManager.isStandalone) return;
        SaveManager.Instance.SaveCurrentState(GameState.MapState);
    }

    private void SaveRestState()
    {
        if (mapManager.isStandalone) return;
        SaveManager.Instance.SaveCurrentState(GameState.MapState, CreateSaveData());
    }

    public RestSaveData CreateSaveData()
    {
        return new RestSaveData
        {
            initialHealApplied = true,
            actionsRemaining = actionsRemaining,
            healUsed = healUsed,
            upgradeUsed = upgradeUsed,
            removeUsed = removeUsed
        };
    }

    /// <summary>
    /// Labels are rebuilt from the current maximum blood, but the opening heal and SaveRestState
    /// are skipped; counts and used flags come from the save.
    /// </summary>
    public void RestoreFromSave(RestSaveData saveData, RunData runData, Action onCompleted)
    {
        this.onCompleted = onCompleted;
        this.runData = runData;
        gameObject.SetActive(true);

        int healAmount = runData.maximumBlood / 20;

        UIStringsConfig ui = SharedConfig.Instance.UIStrings;

        descriptionText.text = baseDescriptionText + ui.RestHealDescriptionFormat.Replace("{0}", healAmount.ToString());

        healMoreAmount = runData.maximumBlood / 5;
        healButton.GetComponentInChildren<TMP_Text>().text = ui.RestHealButtonFormat.Replace("{0}", healMoreAmount.ToString());

        actionsRemaining = saveData.actionsRemaining;
        healUsed = saveData.healUsed;
        upgradeUsed = saveData.upgradeUsed;
        removeUsed = saveData.removeUsed;
        UpdateButtonStates();
    }
}
