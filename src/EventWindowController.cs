using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Event screen: reveals a page's text, then fades in one button per choice. A picked choice runs
/// its effects, is recorded in the run and the meta save, and opens its next page or ends the
/// event. The window is active exactly while an event is shown.
/// </summary>
public class EventWindowController : MonoBehaviour, IPointerClickHandler
{
    // Page
    [Header("Page")]
    public Image eventImage;
    public TMP_Text bodyText;
    public TMP_Text resultText;

    // Choices
    [Header("Choices")]
    public Transform choiceContainer;
    /// <summary>
    /// On the choice container; it blocks the choices while the text is revealed.
    /// </summary>
    public CanvasGroup choiceGroup;

    // Prefabs
    /// <summary>
    /// A Button with a TMP_Text child, an EventChoiceTooltipHandler and a CanvasGroup.
    /// </summary>
    [Header("Prefabs")]
    public Button choiceButtonPrefab;

    // Audio
    [Header("Audio")]
    public AudioClip eventMusic;

    MapManager mapManager;

    RunData runData;
    Action onComplete;
    MapEvent mapEvent;
    EventPage currentPage;
    EventExecutionContext context;

    List<Button> choiceButtons = new List<Button>();
    Coroutine revealRoutine;
    bool revealing;

    /// <summary>
    /// Same call as the shop and rest windows; no event effect uses the deck view.
    /// </summary>
    public void Initialize(MapManager mapManager, DeckViewWindow deckViewWindow)
    {
        this.mapManager = mapManager;
    }

    public void ShowEvent(MapEvent mapEvent, RunData runData, Action onComplete)
    {
        Open(mapEvent, mapEvent.startingPage, new Dictionary<string, string>(), runData, onComplete);
    }

    /// <summary>
    /// Reopens the saved page with the saved context variables; the choices made before the save
    /// are not run again.
    /// </summary>
    public void RestoreFromSave(EventSaveData data, RunData runData, Action onComplete)
    {
        Open(AssetLookup.GetMapEventByGuid(data.eventGuid), AssetLookup.GetEventPageByGuid(data.currentPageGuid),
            data.contextVars ?? new Dictionary<string, string>(), runData, onComplete);
    }

    void Open(MapEvent mapEvent, EventPage page, Dictionary<string, string> variables, RunData runData, Action onComplete)
    {
        this.mapEvent = mapEvent;
        this.runData = runData;
        this.onComplete = onComplete;
        context = new EventExecutionContext(runData, variables);

        gameObject.SetActive(true);
        resultText.text = "";
        AudioManager.Instance.PlayEventMusic(eventMusic);
        ShowPage(page);
    }

    /// <summary>
    /// Builds the page's choices hidden and blocked, saves the page, then starts the text reveal,
    /// which shows the choices when it ends.
    /// </summary>
    void ShowPage(EventPage page)
    {
        currentPage = page;
        ClearChoices();

        if (eventImage.sprite != page.image)
        {
            // The new image fades in over the crossfade duration.
            eventImage.sprite = page.image;
            Color color = eventImage.color;
            color.a = 0f;
            eventImage.color = color;
            eventImage.DOFade(1f, SharedConfig.Instance.Animation.EventImageCrossfadeDuration).SetLink(eventImage.gameObject);
        }

        LocalizedString hint = SharedConfig.Instance.UIStrings.EventHintLabel;
        HashSet<string> takenBefore = MetaSaveManager.Instance.Data.selectedChoiceGuids;
        for (int i = 0; i < page.choices.Count; i++)
        {
            EventChoice choice = page.choices[i];
            Button button = Instantiate(choiceButtonPrefab, choiceContainer);
            string label = choice.text;
            if (takenBefore.Contains(choice.guid))
                label += " " + hint;
            button.GetComponentInChildren<TMP_Text>().text = label;
            // An unmet requirement leaves the choice visible but disabled.
            button.interactable = choice.CanChoose(runData);
            button.GetComponent<EventChoiceTooltipHandler>().Initialize(choice);
            int index = i;
            button.onClick.AddListener(() => OnChoiceClicked(index));

            button.GetComponent<CanvasGroup>().alpha = 0f;
            choiceButtons.Add(button);
        }
        choiceGroup.interactable = false;

        SaveEventState();

        revealing = true;
        revealRoutine = StartCoroutine(RevealText(page.text));
    }

    /// <summary>
    /// Typewriter over unscaled time: each character waits 1/EventTextCharsPerSecond, plus the
    /// sentence pause after ". ", "! " or "? " and the newline pause after a line break.
    /// </summary>
    IEnumerator RevealText(string text)
    {
        AnimationConfig anim = SharedConfig.Instance.Animation;
        bodyText.text = "";
        float time = 0f;
        int shown = 0;
        while (shown < text.Length)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
            while (shown < text.Length && time >= CharDelay(text, shown, anim))
            {
                time -= CharDelay(text, shown, anim);
                shown = NextIndex(text, shown);
            }
            bodyText.text = text.Substring(0, shown);
        }
        FinishReveal();
    }

    static float CharDelay(string text, int i, AnimationConfig anim)
    {
        float delay = 1f / anim.EventTextCharsPerSecond;
        if (i == 0) return delay;
        char previous = text[i - 1];
        if (previous == '\n')
            delay += anim.EventNewlinePause;
        else if ((previous == '.' || previous == '!' || previous == '?') && text[i] == ' ')
            delay += anim.EventSentencePause;
        return delay;
    }

    /// <summary>
    /// A rich-text tag is revealed whole, so the partial text never shows a broken tag.
    /// </summary>
    static int NextIndex(string text, int i)
    {
        int close = text[i] == '<' ? text.IndexOf('>', i) : -1;
        return close >= 0 ? close + 1 : i + 1;
    }

    /// <summary>
    /// Shows the whole text and fades the choices in one after another; they are clickable at once.
    /// </summary>
    void FinishReveal()
    {
        revealing = false;
        bodyText.text = currentPage.text;
        AnimationConfig anim = SharedConfig.Instance.Animation;
        for (int i = 0; i < choiceButtons.Count; i++)
        {
            choiceButtons[i].GetComponent<CanvasGroup>().DOFade(1f, anim.EventChoiceFadeInDuration)
                .SetDelay(i * anim.EventChoiceStaggerDelay).SetLink(choiceButtons[i].gameObject);
        }
        choiceGroup.interactable = true;
    }

    /// <summary>
    /// A click on the window during the reveal finishes it.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!revealing) return;
        StopCoroutine(revealRoutine);
        FinishReveal();
    }

    void OnChoiceClicked(int index)
    {
        EventChoice choice = currentPage.choices[index];
        runData.eventChoices.Add(new EventChoiceRecord { eventGuid = mapEvent.guid, pageGuid = currentPage.guid, choiceIndex = index });
        MetaSaveManager.Instance.Data.selectedChoiceGuids.Add(choice.guid);
        MetaSaveManager.Instance.Save();

        context.resultLines.Clear();
        if (choice.effects != null)
        {
            foreach (IEventEffect effect in choice.effects)
                effect.Execute(context);
        }
        resultText.text = string.Join("\n", context.resultLines);

        if (choice.nextPage != null)
            ShowPage(choice.nextPage);
        else
            Close();
    }

    void ClearChoices()
    {
        foreach (Button button in choiceButtons)
            Destroy(button.gameObject);
        choiceButtons.Clear();
    }

    /// <summary>
    /// The run is saved without the event first, so a reload does not reopen a finished event. A
    /// battle set by an effect is entered after onComplete, once the map has recorded the event's end,
    /// as the map starts its own (simulated on a standalone map).
    /// </summary>
    void Close()
    {
        ClearChoices();
        if (!mapManager.isStandalone && !runData.isTutorial)
            SaveManager.Instance.SaveCurrentState(GameState.MapState);
        AudioManager.Instance.StopEventMusic();
        gameObject.SetActive(false);
        onComplete?.Invoke();
        if (context.startBattle)
        {
            runData.RecordMapEntry(new MapHistoryEntry("EventCombat"));
            mapManager.StartBattle(runData.currentNode, runData.pendingBattleType.Value);
        }
    }

    void SaveEventState()
    {
        // Neither a standalone map nor the tutorial writes the save file.
        if (mapManager.isStandalone || runData.isTutorial)
            return;
        SaveManager.Instance.SaveCurrentState(GameState.MapState, new EventSaveData
        {
            eventGuid = mapEvent.guid,
            currentPageGuid = currentPage.guid,
            contextVars = context.variables
        });
    }
}
