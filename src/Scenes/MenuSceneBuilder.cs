/*
 * Builds the menu scene's objects in code and links them to their components. UiFactory.Wire
 * receives a component and pairs of a field name and the object built for that field. Build makes
 * the GameManager, then a Menu root that holds the main menu, its class selection and collection
 * windows, and the demo intro panel. RegisterPrefabs builds the settings and bug report windows
 * for a PrefabRegistry. Template objects are made with no parent and inactive, then given to
 * Player.RegisterResource under a Prefabs/ path. Containers stay inactive while they are filled,
 * so their components only wake after their fields are set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds MenuScene (the GameManager object, the main menu, class selection, collection and the
/// demo intro panel) and the settings and bug report window prefabs.
/// </summary>
public static class MenuSceneBuilder
{
    /// <summary>
    /// Nothing here looks up existing objects, so every call adds another GameManager, Canvas and
    /// set of menu windows.
    /// </summary>
    public static void Build()
    {
        // GameManager.Awake reads its fields, so the object is wired before it is activated.
        var managerObject = new GameObject("GameManager");
        managerObject.SetActive(false);
        var gameManager = managerObject.AddComponent<GameManager>();
        // Resources.Load gives null when no RunData asset exists under that name, and Awake then
        // sees a null runData.
        gameManager.runData = Resources.Load<RunData>("RunData");
        managerObject.SetActive(true);

        var canvas = UiFactory.Canvas("Canvas");
        // The Menu root starts inactive, so MenuInputHandler, MenuController and the panels added
        // under it do not wake until the root is activated at the end of Build, after every field
        // below has been set.
        var root = UiFactory.Object("Menu", canvas.transform, active: false);
        UiFactory.Stretch(root.transform);
        root.AddComponent<MenuInputHandler>();

        var menu = UiFactory.Add<MenuController>("MainMenu", root.transform);
        UiFactory.Stretch(menu);
        var buttons = UiFactory.Add<VerticalLayoutGroup>("MainButtons", menu.transform).gameObject;
        var play = UiFactory.Button("PlayButton", buttons.transform);
        var cont = UiFactory.Button("ContinueButton", buttons.transform);
        var collection = UiFactory.Button("CollectionButton", buttons.transform);
        var settings = UiFactory.Button("SettingsButton", buttons.transform);
        var quit = UiFactory.Button("QuitButton", buttons.transform);
        // The version sits in the lower left corner, off the buttons.
        var version = UiFactory.Text("Version", menu.transform);
        version.rectTransform.anchorMin = version.rectTransform.anchorMax = version.rectTransform.pivot = Vector2.zero;
        // The class selection and collection windows are built while this argument list is
        // evaluated, so they already exist as inactive children of the menu when Wire stores them.
        // The field names are plain strings, so the compiler does not catch a renamed field on
        // MenuController.
        UiFactory.Wire(menu,
            ("mainButtons", buttons), ("playButton", play), ("continueButton", cont), ("quitButton", quit),
            ("settingsButton", settings), ("collectionButton", collection),
            ("versionText", version),
            ("playButtonText", UiFactory.Label(play)), ("continueButtonText", UiFactory.Label(cont)), ("quitButtonText", UiFactory.Label(quit)),
            ("settingsButtonText", UiFactory.Label(settings)), ("collectionButtonText", UiFactory.Label(collection)),
            ("classSelectionWindow", BuildClassSelection(menu.transform)),
            ("collectionWindow", BuildCollection(menu.transform)));

        // Unlike the menu, the intro panel's fields are set directly. Its vertical layout places
        // the body text, the OK and wishlist buttons and the language dropdown in the order they
        // are created.
        var intro = UiFactory.Add<DemoIntroPanel>("DemoIntro", root.transform);
        intro.gameObject.AddComponent<VerticalLayoutGroup>();
        intro.bodyText = UiFactory.Text("Body", intro.transform);
        intro.okButton = UiFactory.Button("OkButton", intro.transform);
        intro.okButtonText = UiFactory.Label(intro.okButton);
        intro.wishlistButton = UiFactory.Button("WishlistButton", intro.transform);
        intro.wishlistButtonText = UiFactory.Label(intro.wishlistButton);
        intro.languageDropdown = UiFactory.Dropdown("Language", intro.transform);
        menu.demoIntroPanel = intro;

        // The input handler finds the menu and the intro panel among its active children; the panel
        // then stays hidden until the menu shows it once per session.
        root.SetActive(true);
        // The panel was active under the inactive root, so activating the root ran its Awake and
        // OnEnable once. Turning it off now leaves it set up but hidden.
        intro.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each call builds new window templates, and each builder also registers its root under a
    /// Prefabs path, so the registry fields and those resources refer to the same objects.
    /// </summary>
    public static void RegisterPrefabs(PrefabRegistry registry)
    {
        registry.settingsWindow = BuildSettingsWindow();
        registry.bugReportWindow = BuildBugReportWindow();
    }


    static ClassSelectionWindow BuildClassSelection(Transform parent)
    {
        var window = UiFactory.Add<ClassSelectionWindow>("ClassSelection", parent, active: false);
        window.gameObject.AddComponent<VerticalLayoutGroup>();
        var t = window.transform;
        // These three are created before the Wire arguments, so they are the window's first three
        // children and sit at the top of its vertical layout, above the class icon row. The
        // remaining children follow in argument order.
        var start = UiFactory.Button("StartButton", t);
        var back = UiFactory.Button("BackButton", t);
        var toggle = UiFactory.Toggle("TutorialToggle", t);
        UiFactory.Wire(window,
            ("classes", new System.Collections.Generic.List<CharacterClass>(Resources.LoadAll<CharacterClass>("Classes"))),
            ("iconContainer", UiFactory.Add<HorizontalLayoutGroup>("Classes", t).transform),
            ("classIconSlotPrefab", BuildClassIconSlot()),
            ("classNameText", UiFactory.Text("ClassName", t)),
            ("classImage", UiFactory.Image("ClassImage", t)),
            ("flavorText", UiFactory.Text("Flavor", t)),
            ("descriptionText", UiFactory.Text("Description", t)),
            ("artifactsLabelText", UiFactory.Text("ArtifactsLabel", t)),
            ("artifactContainer", UiFactory.Object("Artifacts", t).transform),
            ("deckButton", UiFactory.Button("DeckButton", t, "Deck")),
            ("startButton", start), ("backButton", back), ("tutorialToggle", toggle),
            ("startButtonText", UiFactory.Label(start)), ("backButtonText", UiFactory.Label(back)),
            ("tutorialToggleText", UiFactory.Label(toggle)));
        return window;
    }

    /// <summary>
    /// Makes the template that the window clones for each class: an inactive root with no parent,
    /// an Image and a SpriteOutline, plus an Icon image and a Locked child that holds the overlay
    /// text.
    /// </summary>
    static ClassIconSlot BuildClassIconSlot()
    {
        var root = UiFactory.Object("ClassIconSlot", null, active: false);
        root.AddComponent<Image>();
        var slot = root.AddComponent<ClassIconSlot>();
        var locked = UiFactory.Object("Locked", root.transform);
        UiFactory.Wire(slot,
            ("iconImage", UiFactory.Image("Icon", root.transform)),
            ("lockedOverlay", locked),
            ("overlayText", UiFactory.Text("Text", locked.transform)),
            ("outline", root.AddComponent<SpriteOutline>()));
        Player.RegisterResource("Prefabs/ClassIconSlot", root);
        return slot;
    }

    /// <summary>
    /// The three tab buttons are passed as an array in the order Cards, Classes, Artifacts, so
    /// index 0 is the Cards tab.
    /// </summary>
    static CollectionWindow BuildCollection(Transform parent)
    {
        var window = UiFactory.Add<CollectionWindow>("Collection", parent, active: false);
        window.gameObject.AddComponent<VerticalLayoutGroup>();
        var t = window.transform;
        var tabs = UiFactory.Add<HorizontalLayoutGroup>("Tabs", t).transform;
        var toolbar = UiFactory.Object("Toolbar", t);
        // The label template is a text with no parent, switched off and registered under
        // Prefabs/CollectionLabel. It is not placed in the window, which reaches it only through
        // the labelPrefab field.
        var labelPrefab = UiFactory.Text("Label", null);
        labelPrefab.gameObject.SetActive(false);
        Player.RegisterResource("Prefabs/CollectionLabel", labelPrefab.gameObject);
        UiFactory.Wire(window,
            ("backButton", UiFactory.Button("BackButton", t)),
            ("tabButtons", new[] { UiFactory.Button("Cards", tabs), UiFactory.Button("Classes", tabs), UiFactory.Button("Artifacts", tabs) }),
            ("content", UiFactory.Add<GridLayoutGroup>("Content", t).transform),
            ("cardsToolbar", toolbar),
            ("classFilterDropdown", UiFactory.Dropdown("ClassFilter", toolbar.transform)),
            ("rarityFilterDropdown", UiFactory.Dropdown("RarityFilter", toolbar.transform)),
            ("typeFilterDropdown", UiFactory.Dropdown("TypeFilter", toolbar.transform)),
            ("sortDropdown", UiFactory.Dropdown("Sort", toolbar.transform)),
            ("countText", UiFactory.Text("Count", toolbar.transform)),
            ("labelPrefab", labelPrefab));
        return window;
    }

    static SettingsWindow BuildSettingsWindow()
    {
        var root = UiFactory.Object("SettingsWindow", null, active: false);
        root.AddComponent<VerticalLayoutGroup>();
        var window = root.AddComponent<SettingsWindow>();
        var t = root.transform;
        var labels = new System.Collections.Generic.List<TMP_Text>();
        TMP_Text Section(string name) { var text = UiFactory.Text(name, t); labels.Add(text); return text; }
        // Row makes a child named after the setting and adds its Label text to labels before the
        // given factory builds the control, named Value, beside it. Section adds its heading text
        // to the same list.
        T Row<T>(string name, System.Func<string, Transform, T> make) where T : Component
        {
            var row = UiFactory.Object(name, t).transform;
            labels.Add(UiFactory.Text("Label", row));
            return make("Value", row);
        }
        // The labels end up in this order: Language, Video, Resolution, Mode, Audio, Music, Sfx,
        // Mute, Game, ConfirmShopBuy, PlayInBackground, AllowDying, then the default and close
        // button labels, 14 in all. Moving a row or section here shifts every later index in the
        // labels array.
        var language = Row("Language", UiFactory.Dropdown);
        Section("Video");
        var resolution = Row("Resolution", UiFactory.Dropdown);
        var mode = Row("Mode", UiFactory.Dropdown);
        Section("Audio");
        var music = Row("Music", UiFactory.Slider);
        var sfx = Row("Sfx", UiFactory.Slider);
        var mute = Row("Mute", (n, p) => UiFactory.Toggle(n, p));
        Section("Game");
        var confirm = Row("ConfirmShopBuy", (n, p) => UiFactory.Toggle(n, p));
        var background = Row("PlayInBackground", (n, p) => UiFactory.Toggle(n, p));
        var dying = Row("AllowDying", (n, p) => UiFactory.Toggle(n, p));
        var defaults = UiFactory.Button("DefaultButton", t);
        var close = UiFactory.Button("CloseButton", t);
        labels.Add(UiFactory.Label(defaults));
        labels.Add(UiFactory.Label(close));
        UiFactory.Wire(window,
            ("languageDropdown", language), ("resolutionDropdown", resolution), ("windowModeDropdown", mode),
            ("musicSlider", music), ("sfxSlider", sfx), ("muteToggle", mute), ("confirmShopBuyToggle", confirm),
            ("playInBackgroundToggle", background), ("allowDyingToggle", dying),
            ("defaultButton", defaults), ("closeButton", close), ("labels", labels.ToArray()));
        Player.RegisterResource("Prefabs/SettingsWindow", root);
        return window;
    }

    /// <summary>
    /// Builds an inactive bug report template with no parent. Its first three children are the
    /// severity buttons, followed by the message field and the submit and close buttons.
    /// </summary>
    static BugReportWindow BuildBugReportWindow()
    {
        var root = UiFactory.Object("BugReportWindow", null, active: false);
        root.AddComponent<VerticalLayoutGroup>();
        var window = root.AddComponent<BugReportWindow>();
        var t = root.transform;
        // Slot i holds the button for (BugSeverity)i, named and labelled with that value's name,
        // so the array index equals the severity value. The fixed length means only the values 0
        // to 2 get a button.
        var severities = new BugReportButtonTooltip[3];
        for (int i = 0; i < severities.Length; i++)
            severities[i] = UiFactory.Button(((BugSeverity)i).ToString(), t, ((BugSeverity)i).ToString()).gameObject.AddComponent<BugReportButtonTooltip>();
        UiFactory.Wire(window,
            ("severityButtons", severities),
            ("messageInput", UiFactory.Add<TMP_InputField>("Message", t)),
            ("submitButton", UiFactory.Button("SubmitButton", t)),
            ("closeButton", UiFactory.Button("CloseButton", t, "Close")));
        Player.RegisterResource("Prefabs/BugReportWindow", root);
        return window;
    }
}
