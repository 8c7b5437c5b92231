/*
 * Gathers the UI text shown across the game into one asset, one LocalizedString field per label,
 * grouped by screen. Header attributes only sort the fields into sections in the inspector. The
 * fields get their values on the asset, not in code. Field names ending in Format mark strings
 * meant for formatting, as opposed to fixed labels.
 */
using UnityEngine;

/// <summary>
/// Config asset containing all localizable UI-facing strings as LocalizedString fields.
/// Organized by screen heading.
/// </summary>
[CreateAssetMenu(fileName = "UIStringsConfig", menuName = "Game/Configs/UI Strings Config")]
public class UIStringsConfig : ScriptableObject
{
    /// <summary>
    /// Generic buttons that screens share rather than each defining its own.
    /// </summary>
    [Header("Common Buttons")]
    public LocalizedString ConfirmButtonText;
    public LocalizedString CancelButtonText;
    public LocalizedString BackButtonText;
    public LocalizedString CloseButtonText;
    public LocalizedString ExitButtonText;

    [Header("Main Menu")]
    public LocalizedString NewRunButtonText;
    /// <summary>
    /// Text for the button that continues a saved run.
    /// </summary>
    public LocalizedString ContinueRunButtonText;
    public LocalizedString QuitButtonText;
    public LocalizedString SettingsText;

    [Header("Class Selection")]
    public LocalizedString StartRunButtonText;
    public LocalizedString TutorialToggleText;
    public LocalizedString ArtifactsLabelText;
    public LocalizedString ClassLockedText;
    /// <summary>
    /// A second locked-class message for the tutorial, kept apart from the ordinary lock text.
    /// </summary>
    public LocalizedString ClassLockedTutorialText;
    public LocalizedString StartingDeckTitle;

    [Header("Run Menu")]
    public LocalizedString SaveAndBackButtonText;
    public LocalizedString AbandonRunButtonText;

    [Header("Battle")]
    public LocalizedString EndTurnButtonText;

    [Header("Rewards")]
    public LocalizedString RewardsTitleText;
    /// <summary>
    /// A format string, not a finished label.
    /// </summary>
    public LocalizedString RewardsSubtitleFormat;

    [Header("Deck View")]
    public LocalizedString DeckTitle;
    public LocalizedString RemoveCardTitleFormat;
    public LocalizedString UpgradeCardTitleFormat;

    [Header("Rest Window")]
    public LocalizedString RestTitleText;
    /// <summary>
    /// LocalizedTextArea applies to the field below it; most fields here have none.
    /// </summary>
    [LocalizedTextArea(2, 4)]
    public LocalizedString RestHealDescriptionFormat;
    public LocalizedString RestHealButtonFormat;
    public LocalizedString UpgradeCardActionText;
    public LocalizedString RemoveCardActionText;
    public LocalizedString RestReforgeText;
    public LocalizedString RestReflectText;
    public LocalizedString RestLeaveButtonText;

    [Header("Shop")]
    public LocalizedString ShopTitleText;
    public LocalizedString SoldText;
    public LocalizedString ConfirmPurchaseText;
    /// <summary>
    /// ShopkeeperQuotes is an array, so it can hold any number of greetings. ShopSaveData keeps a
    /// quoteIndex so a resumed shop can show the same one.
    /// </summary>
    [LocalizedTextArea(2, 4)]
    public LocalizedString[] ShopkeeperQuotes;

    [Header("Settings Panel")]
    public LocalizedString LanguageLabelText;
    public LocalizedString DefaultButtonText;
    public LocalizedString VideoSectionText;
    public LocalizedString AudioSectionText;
    public LocalizedString GameSectionText;
    public LocalizedString ResolutionLabelText;
    public LocalizedString ModeLabelText;
    public LocalizedString MusicVolumeLabelText;
    public LocalizedString SfxVolumeLabelText;
    public LocalizedString MuteLabelText;
    public LocalizedString ConfirmShopBuyLabelText;
    public LocalizedString PlayInBackgroundLabelText;
    public LocalizedString AllowDyingLabelText;
    public LocalizedString FullscreenText;
    public LocalizedString BorderlessText;
    public LocalizedString WindowedText;

    [Header("Enemy Intentions")]
    public LocalizedString IntentionPrefixFormat;
    public LocalizedString IntentionConjunctionFormat;

    [Header("Events")]
    public LocalizedString EventHintLabel;
    public LocalizedString GainArtifactResultFormat;
    public LocalizedString GainArtifactWithStacksResultFormat;

    /// <summary>
    /// Texts for the demo build. DemoMode limits the cards, artifacts and classes available in it.
    /// </summary>
    [Header("Demo")]
    public LocalizedString DemoEndText;
    [LocalizedTextArea(3, 6)]
    public LocalizedString DemoIntroText;
    public LocalizedString DemoIntroOkText;
    public LocalizedString DemoWishlistText;

    /// <summary>
    /// Labels for the collection screen's tabs, search, filters, artifact sections and sort
    /// options.
    /// </summary>
    [Header("Collection")]
    public LocalizedString CollectionButtonText;
    public LocalizedString CardsTabText;
    public LocalizedString ClassesTabText;
    public LocalizedString ArtifactsTabText;
    public LocalizedString SearchPlaceholderText;
    public LocalizedString ClassFilterLabel;
    public LocalizedString RarityFilterLabel;
    public LocalizedString TypeFilterLabel;
    public LocalizedString CardCountFormat;
    public LocalizedString ViewDeckButtonText;
    public LocalizedString ClasslessFilterText;
    public LocalizedString MinorArtifactHeader;
    public LocalizedString MajorArtifactHeader;
    public LocalizedString BossArtifactHeader;
    public LocalizedString EventArtifactHeader;
    public LocalizedString ClassArtifactHeader;
    /// <summary>
    /// Text for content that is not in the demo.
    /// </summary>
    public LocalizedString NotInDemoText;
    /// <summary>
    /// Each sort key has ascending and descending labels.
    /// </summary>
    public LocalizedString SortClassAsc;
    public LocalizedString SortClassDesc;
    public LocalizedString SortNameAsc;
    public LocalizedString SortNameDesc;
    public LocalizedString SortRarityAsc;
    public LocalizedString SortRarityDesc;
    public LocalizedString SortBloodPriceAsc;
    public LocalizedString SortBloodPriceDesc;
    public LocalizedString SortTypeAsc;
    public LocalizedString SortTypeDesc;
}
