using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu browser of the cards, classes and artifacts in AssetLookup. Cards are filtered by
/// class, rarity and type and sorted by one key in either direction; artifacts are grouped under
/// a header per ArtifactType; whatever the demo leaves out is marked with NotInDemoText. A class
/// clicked on the Classes tab becomes the "current" class of the class filter.
/// </summary>
public class CollectionWindow : MonoBehaviour
{
    [SerializeField] public Button backButton;
    /// <summary>
    /// One per CollectionTab, in enum order, each with a child TMP_Text label.
    /// </summary>
    [SerializeField] private Button[] tabButtons;
    /// <summary>
    /// The grid the entries of the open tab are spawned into.
    /// </summary>
    [SerializeField] private Transform content;
    /// <summary>
    /// Holds the filter and sort dropdowns and the count text; shown on the Cards tab only.
    /// </summary>
    [SerializeField] private GameObject cardsToolbar;
    [SerializeField] private TMP_Dropdown classFilterDropdown;
    [SerializeField] private TMP_Dropdown rarityFilterDropdown;
    [SerializeField] private TMP_Dropdown typeFilterDropdown;
    [SerializeField] private TMP_Dropdown sortDropdown;
    [SerializeField] private TMP_Text countText;
    /// <summary>
    /// Spawned for class names, artifact headers and the not-in-demo marks.
    /// </summary>
    [SerializeField] private TMP_Text labelPrefab;

    private CharacterClass currentClass;
    private Action onBack;

    void Awake()
    {
        var ui = SharedConfig.Instance.UIStrings;
        LocalizedString[] tabTexts = { ui.CardsTabText, ui.ClassesTabText, ui.ArtifactsTabText };
        for (int i = 0; i < tabButtons.Length; i++)
        {
            var tab = (CollectionTab)i;
            tabButtons[i].GetComponentInChildren<TMP_Text>().SetLocalized(tabTexts[i]);
            tabButtons[i].onClick.AddListener(() => SwitchTab(tab));
        }
        backButton.GetComponentInChildren<TMP_Text>().SetLocalized(ui.BackButtonText);
        backButton.onClick.AddListener(OnBackClicked);

        foreach (var dropdown in new[] { classFilterDropdown, rarityFilterDropdown, typeFilterDropdown, sortDropdown })
            dropdown.onValueChanged.AddListener(_ => ShowCards());
    }

    /// <summary>
    /// Opens the window on the Cards tab; onBack runs when the back button closes it.
    /// </summary>
    public void Show(Action onBack)
    {
        this.onBack = onBack;
        gameObject.SetActive(true);
        if (currentClass == null)
            currentClass = AssetLookup.CharacterClasses.FirstOrDefault();
        FillOptions();
        SwitchTab(CollectionTab.Cards);
    }

    public void SwitchTab(CollectionTab tab)
    {
        // The open tab's button is the one that cannot be clicked.
        for (int i = 0; i < tabButtons.Length; i++)
            tabButtons[i].interactable = i != (int)tab;
        cardsToolbar.SetActive(tab == CollectionTab.Cards);

        if (tab == CollectionTab.Cards) ShowCards();
        else if (tab == CollectionTab.Classes) ShowClasses();
        else ShowArtifacts();
    }

    /// <summary>
    /// Option texts are rebuilt on every Show, in the current language; the selections are kept.
    /// Option 0 of each filter is its label and means Any; the other options follow the
    /// ClassFilter, Rarity and CardType orders.
    /// </summary>
    private void FillOptions()
    {
        var ui = SharedConfig.Instance.UIStrings;
        SetOptions(classFilterDropdown, new string[] { ui.ClassFilterLabel, currentClass.Name, ui.ClasslessFilterText });
        SetOptions(rarityFilterDropdown, new string[] { ui.RarityFilterLabel }.Concat(Enum.GetNames(typeof(Rarity))));
        SetOptions(typeFilterDropdown, new string[] { ui.TypeFilterLabel }.Concat(Enum.GetNames(typeof(CardType))));
        SetOptions(sortDropdown, new string[]
        {
            ui.SortClassAsc, ui.SortClassDesc, ui.SortNameAsc, ui.SortNameDesc, ui.SortRarityAsc,
            ui.SortRarityDesc, ui.SortBloodPriceAsc, ui.SortBloodPriceDesc, ui.SortTypeAsc, ui.SortTypeDesc
        });
    }

    private static void SetOptions(TMP_Dropdown dropdown, IEnumerable<string> options)
    {
        int value = dropdown.value;
        dropdown.ClearOptions();
        dropdown.AddOptions(options.ToList());
        dropdown.SetValueWithoutNotify(value);
    }

    /// <summary>
    /// Shows the collectible, unupgraded cards that pass the filters, in the chosen order (then by
    /// name); hovering one previews its upgrade.
    /// </summary>
    private void ShowCards()
    {
        ClearContent();
        var ui = SharedConfig.Instance.UIStrings;
        var collectible = AssetLookup.Cards.Where(c => !c.isUncollectible && !c.isUpgraded).ToList();
        var shown = collectible.Where(PassesFilters);

        // Sort options come in ascending/descending pairs: class, name, rarity, blood price, type.
        Func<Card, object> key = (sortDropdown.value / 2) switch
        {
            0 => c => c.Class == null ? "" : (string)c.Class.Name,
            1 => c => (string)c.Name,
            2 => c => c.Rarity,
            3 => c => c.BloodPrice,
            _ => c => c.Type,
        };
        var sorted = (sortDropdown.value % 2 == 0 ? shown.OrderBy(key) : shown.OrderByDescending(key))
            .ThenBy(c => (string)c.Name).ToList();

        foreach (var card in sorted)
        {
            var runtime = new RuntimeCard(card, true);
            var view = runtime.CreateView(content);
            view.gameObject.SetActive(true);
            view.SetInteractionHandler<CollectionCardHandler>().Initialize(runtime, view);
            if (!DemoMode.IsAllowed(card))
                AddLabel(ui.NotInDemoText, view.transform);
        }
        countText.text = string.Format(ui.CardCountFormat, sorted.Count, collectible.Count);
    }

    private bool PassesFilters(Card card)
    {
        var classFilter = (ClassFilter)classFilterDropdown.value;
        if (classFilter == ClassFilter.Current && card.Class != currentClass) return false;
        if (classFilter == ClassFilter.Classless && card.Class != null) return false;
        if (rarityFilterDropdown.value != 0 && card.Rarity != (Rarity)(rarityFilterDropdown.value - 1)) return false;
        // Matches lets a Combo card pass the Attack and Skill filters.
        return typeFilterDropdown.value == 0 || card.Type.Matches((CardType)(typeFilterDropdown.value - 1));
    }

    /// <summary>
    /// One clickable name per class; a click shows that class's cards.
    /// </summary>
    private void ShowClasses()
    {
        ClearContent();
        foreach (var characterClass in AssetLookup.CharacterClasses)
        {
            var label = AddLabel(characterClass.Name, content);
            label.gameObject.AddComponent<Button>().onClick.AddListener(() => SelectClass(characterClass));
            if (!DemoMode.IsAllowed(characterClass))
                AddLabel(SharedConfig.Instance.UIStrings.NotInDemoText, label.transform);
        }
    }

    private void SelectClass(CharacterClass characterClass)
    {
        currentClass = characterClass;
        FillOptions();
        classFilterDropdown.SetValueWithoutNotify((int)ClassFilter.Current);
        SwitchTab(CollectionTab.Cards);
    }

    private void ShowArtifacts()
    {
        ClearContent();
        var ui = SharedConfig.Instance.UIStrings;
        LocalizedString[] headers =
        {
            ui.MinorArtifactHeader, ui.MajorArtifactHeader, ui.BossArtifactHeader,
            ui.EventArtifactHeader, ui.ClassArtifactHeader
        };
        foreach (var group in AssetLookup.Artifacts.GroupBy(a => a.Type).OrderBy(g => g.Key))
        {
            AddLabel(headers[(int)group.Key], content);
            foreach (var artifact in group)
            {
                var view = new RuntimeArtifact(artifact, artifact.previewStacks).CreateView(content);
                if (!DemoMode.IsAllowed(artifact))
                    AddLabel(ui.NotInDemoText, view.transform);
            }
        }
    }

    private TMP_Text AddLabel(LocalizedString text, Transform parent)
    {
        var label = Instantiate(labelPrefab, parent);
        label.SetLocalized(text);
        return label;
    }

    private void ClearContent()
    {
        for (int i = content.childCount - 1; i >= 0; i--)
            Destroy(content.GetChild(i).gameObject);
    }

    private void OnBackClicked()
    {
        ClearContent();
        gameObject.SetActive(false);
        onBack?.Invoke();
    }
}
