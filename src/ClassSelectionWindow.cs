/*
 * Drives a class-picking screen. Show stores the start and back callbacks, activates the window,
 * and presets the tutorial toggle from whether the player has played before. It then rebuilds one
 * icon per configured class and selects the first unlocked one. Selecting an icon refreshes the
 * info panel, spawning preview artifact views and building a temporary starting deck that the deck
 * button can display. The tutorial toggle decides which classes are unlocked, so changing it
 * relocks the icons and reselects. Start and back both hide the window and tear down every spawned
 * object before invoking their callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ClassSelectionWindow : MonoBehaviour
{
    [Header("Icon Row")]
    [SerializeField] private List<CharacterClass> classes;
    [SerializeField] private Transform iconContainer;
    [SerializeField] private ClassIconSlot classIconSlotPrefab;

    [Header("Info Panel")]
    [SerializeField] private TMP_Text classNameText;
    [SerializeField] private Image classImage;
    [SerializeField] private TMP_Text flavorText;
    [SerializeField] private TMP_Text descriptionText;
    [SerializeField] private Transform artifactContainer;
    [Header("Deck View")]
    [SerializeField] private Button deckButton;

    [Header("Buttons")]
    [SerializeField] public Button startButton;
    [SerializeField] public Button backButton;

    [Header("Button Labels")]
    [SerializeField] private TMP_Text startButtonText;
    [SerializeField] private TMP_Text backButtonText;
    [SerializeField] private TMP_Text artifactsLabelText;

    [Header("Tutorial")]
    [SerializeField] public Toggle tutorialToggle;
    [SerializeField] private TMP_Text tutorialToggleText;

    /// <summary>
    /// Spawned by PopulateClassIcons in the same order as classes; AutoSelectClass relies on that
    /// order to pick the first unlocked class.
    /// </summary>
    private List<ClassIconSlot> iconSlots = new();
    private CharacterClass selectedClass;

    /// <summary>
    /// Preview-only objects owned by this window; artifact views must be destroyed through
    /// ClearArtifacts before the list is cleared, or they stay in artifactContainer.
    /// </summary>
    private List<RuntimeArtifact> tempArtifacts = new();
    private List<RuntimeCard> tempCards = new();

    private Action<CharacterClass, bool> onStartRun;
    private Action onBack;

    private CharacterClass TutorialClass => SharedConfig.Instance.Tutorial.TutorialClass;

    /// <summary>
    /// Listeners are registered once here, so Show can run many times without adding duplicate
    /// handlers.
    /// </summary>
    void Start()
    {
        var uiStrings = SharedConfig.Instance.UIStrings;
        if (startButtonText) startButtonText.SetLocalized(uiStrings.StartRunButtonText);
        if (backButtonText) backButtonText.SetLocalized(uiStrings.BackButtonText);
        if (tutorialToggleText) tutorialToggleText.SetLocalized(uiStrings.TutorialToggleText);
        if (artifactsLabelText) artifactsLabelText.SetLocalized(uiStrings.ArtifactsLabelText);

        startButton.onClick.AddListener(OnStartClicked);
        backButton.onClick.AddListener(OnBackClicked);
        deckButton.onClick.AddListener(OnDeckClicked);
        tutorialToggle.onValueChanged.AddListener(OnTutorialToggleChanged);
    }

    public void Show(Action<CharacterClass, bool> onStartRun, Action onBack)
    {
        this.onStartRun = onStartRun;
        this.onBack = onBack;

        gameObject.SetActive(true);
        // SetIsOnWithoutNotify keeps OnTutorialToggleChanged from firing before the icons exist,
        // and the toggle is set before PopulateClassIcons because lock state reads it; a
        // first-time player starts with the tutorial on.
        tutorialToggle.SetIsOnWithoutNotify(!MetaSaveManager.Instance.Data.hasPlayedBefore);
        PopulateClassIcons();
        AutoSelectClass();
    }

    private void PopulateClassIcons()
    {
        ClearAll();

        foreach (var cc in classes)
        {
            var icon = Instantiate(classIconSlotPrefab, iconContainer);

            bool unlocked = IsClassUnlocked(cc);

            var uiStrings = SharedConfig.Instance.UIStrings;
            string lockMessage = unlocked == false && tutorialToggle.isOn
                ? uiStrings.ClassLockedTutorialText
                : uiStrings.ClassLockedText;

            icon.Initialize(cc, unlocked, SelectClass);
            if (!unlocked) icon.SetLocked(true, lockMessage);
            iconSlots.Add(icon);
        }
    }

    private bool IsClassUnlocked(CharacterClass cc)
    {
        // With the tutorial on, only the tutorial class is unlocked; with it off, only a class
        // whose asset name is "Wrath". For example, with the tutorial off and classes Wrath and
        // another, only the Wrath icon can be selected.
        if (tutorialToggle.isOn) return cc == TutorialClass;
        return cc.name == "Wrath";
    }

    private void OnTutorialToggleChanged(bool isOn)
    {
        foreach (var slot in iconSlots)
        {
            if (IsClassUnlocked(slot.CharacterClass))
                slot.SetLocked(false, "Locked");
            else
            {
                var uiStrings = SharedConfig.Instance.UIStrings;
                string lockMessage = isOn ? uiStrings.ClassLockedTutorialText : uiStrings.ClassLockedText;

                slot.SetLocked(true, lockMessage);
            }
        }

        // Reselects because the previous selection may now be locked; if no class is unlocked, the
        // selection and info panel are left as they were.
        AutoSelectClass();
    }

    private void AutoSelectClass()
    {
        foreach (var iconSlot in iconSlots)
        {
            if (IsClassUnlocked(iconSlot.CharacterClass))
            {
                SelectClass(iconSlot);
                break;
            }
        }
    }

    private void SelectClass(ClassIconSlot slot)
    {
        selectedClass = slot.CharacterClass;

        foreach (var s in iconSlots)
            s.SetSelected(s == slot);

        UpdateInfoPanel();
    }

    private void UpdateInfoPanel()
    {
        classNameText.SetLocalized(selectedClass.Name);
        classImage.sprite = selectedClass.sprite;
        flavorText.SetLocalized(selectedClass.FlavorText);
        descriptionText.SetLocalized(selectedClass.Description);

        ClearArtifacts();
        ClearTempCards();

        // Both artifact slots are optional; a missing one adds no view.
        if (selectedClass.Redemption != null)
            CreateArtifactView(selectedClass.Redemption);
        if (selectedClass.Judgement != null)
            CreateArtifactView(selectedClass.Judgement);

        // These card copies exist only for the deck viewer and are rebuilt on every selection so
        // they match selectedClass.
        foreach (var card in selectedClass.StartingDeck)
            tempCards.Add(new RuntimeCard(card, true));
    }

    private void CreateArtifactView(Artifact artifact)
    {
        var runtimeArtifact = new RuntimeArtifact(artifact, artifact.previewStacks);
        runtimeArtifact.CreateView(artifactContainer);

        tempArtifacts.Add(runtimeArtifact);
    }

    private DeckViewWindow deckViewWindow;

    private void OnDeckClicked()
    {
        // Nothing to show before a class is selected or when its starting deck is empty.
        if (selectedClass == null || tempCards.Count == 0) return;

        // The viewer is created lazily under this window and reused; after ClearAll destroys it,
        // Unity's destroyed-object check makes this test pass again, so a fresh one is made.
        if (!deckViewWindow)
        {
            deckViewWindow = Instantiate(PrefabRegistry.Instance.deckViewWindow, transform);
            deckViewWindow.gameObject.SetActive(false);
        }

        deckViewWindow.ShowView(
            SharedConfig.Instance.UIStrings.StartingDeckTitle,
            tempCards,
            null,
            false
        );
    }

    private void OnStartClicked()
    {
        if (selectedClass == null) return;

        // Teardown runs before the callback; ClearAll does not reset selectedClass or the toggle,
        // so the caller still receives them.
        gameObject.SetActive(false);
        ClearAll();
        onStartRun?.Invoke(selectedClass, tutorialToggle.isOn);
    }

    private void OnBackClicked()
    {
        gameObject.SetActive(false);
        ClearAll();
        onBack?.Invoke();
    }

    private void ClearArtifacts()
    {
        foreach (var artifact in tempArtifacts)
            artifact.DestroyView();

        tempArtifacts.Clear();
    }

    private void ClearTempCards()
    {
        tempCards.Clear();
    }

    private void ClearAll()
    {
        foreach (var slot in iconSlots)
            Destroy(slot.gameObject);
        iconSlots.Clear();

        ClearArtifacts();
        ClearTempCards();

        if (deckViewWindow)
            Destroy(deckViewWindow.gameObject);
    }
}
