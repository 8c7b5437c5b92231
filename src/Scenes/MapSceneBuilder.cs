/*
 * Builds the map scene's canvas and the map and shared UI prefabs in code. It also exposes the
 * HUD, resources, deck counter, rewards window and run menu builders that BattleSceneBuilder
 * reuses. Build follows the same steps as the battle scene: create the canvas inactive, add
 * children, pass references to MapManager through UiFactory.Wire, then activate. RegisterPrefabs
 * creates each template inactive and parentless, registers it under "Prefabs/" plus its object
 * name, and stores most of them in PrefabRegistry. Several builders load earlier registrations
 * back with Resources.Load, so the order of registration and of Build matters.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds MapScene (MapManager on the root canvas, the map view, the event, rest, shop and reward
/// windows, the resources display, the deck and run menu buttons) and the prefabs the map scripts
/// instantiate: card, artifact, map node and line, deck view, run menu overlay, tooltips, resource
/// number, shop slots and event choice button.
/// </summary>
public static class MapSceneBuilder
{
    /// <summary>
    /// The scene: the canvas is built inactive, wired, then activated, so every Awake sees its fields.
    /// </summary>
    public static void Build()
    {
        var canvas = UiFactory.Canvas("Canvas");
        canvas.SetActive(false);
        var root = canvas.transform;

        // Map fills the canvas. Connections and Nodes both fill Map, and Connections comes first,
        // so the lines draw under the nodes.
        var map = UiFactory.Stretch(UiFactory.Object("Map", root).transform);
        var connections = UiFactory.Stretch(UiFactory.Object("Connections", map).transform);
        var nodes = UiFactory.Stretch(UiFactory.Object("Nodes", map).transform);
        // Nodes is inset 150 units on every side. On a 1920-wide canvas, for example, that leaves
        // a 1620-wide area.
        nodes.offsetMin = new Vector2(150f, 150f);
        nodes.offsetMax = new Vector2(-150f, -150f);
        // Connections copies the same insets, so lines and nodes share one coordinate frame and
        // line ends meet node positions.
        connections.offsetMin = nodes.offsetMin;
        connections.offsetMax = nodes.offsetMax;

        var hud = Hud(root);
        var resources = ResourcesDisplay(hud);
        var deckCount = DeckCounter(hud);

        var manager = canvas.AddComponent<MapManager>();
        // The deck button is the third HUD item, after the resources and the deck counter. Its
        // click goes to this MapManager instance, so the manager must be added before the button
        // is wired.
        UiFactory.Button("DeckButton", hud, "Deck").onClick.AddListener(manager.OpenDeckView);

        // Resources.Load returns null for a missing RunData or GameConfig asset, and that null is
        // passed to Wire as is.
        UiFactory.Wire(manager,
            ("connectionsContainer", connections),
            ("nodesParent", nodes),
            ("eventWindow", EventWindow(root)),
            ("restWindow", RestWindow(root)),
            ("shopWindow", ShopWindow(root)),
            ("rewardWindow", RewardsWindow(root)),
            ("resourcesDisplay", resources),
            ("metaDeckView", deckCount),
            ("standaloneRunData", Resources.Load<RunData>("RunData")),
            ("standaloneConfig", Resources.Load<GameConfig>("Configs/DefaultConfig")));
        // Built after the windows, so as a later sibling the menu button stays clickable above
        // them.
        RunMenuButton(root);

        canvas.SetActive(true);
    }

    /// <summary>
    /// The HUD strip along the top of the screen; its items stand side by side.
    /// </summary>
    internal static Transform Hud(Transform parent)
    {
        var hud = UiFactory.Add<HorizontalLayoutGroup>("Hud", parent);
        // Stretch fills the parent, and raising anchorMin.y to 0.9 keeps only the top 10% of the
        // height.
        UiFactory.Stretch(hud).anchorMin = new Vector2(0f, 0.9f);
        return hud.transform;
    }

    /// <summary>
    /// Blood and shard counters and the artifact row ("Resources/Blood", "Resources/Shards",
    /// "Resources/Artifacts").
    /// </summary>
    internal static PlayerResourcesDisplay ResourcesDisplay(Transform parent)
    {
        var display = UiFactory.Add<PlayerResourcesDisplay>("Resources", parent);
        display.bloodText = UiFactory.Text("Blood", display.transform);
        display.shardsText = UiFactory.Text("Shards", display.transform);
        // The artifact row is a bare transform, with no layout group of its own.
        display.artifactsContainer = UiFactory.Object("Artifacts", display.transform).transform;
        return display;
    }

    /// <summary>
    /// The deck counter button ("DeckCount", with its number in "DeckCount/Count") that opens the
    /// deck view.
    /// </summary>
    internal static MetaDeckView DeckCounter(Transform parent)
    {
        var go = UiFactory.Object("DeckCount", parent);
        go.AddComponent<Image>();
        var view = go.AddComponent<MetaDeckView>();
        // Wire hands back the view it was given, so the counter can be returned directly.
        return UiFactory.Wire(view, ("countText", UiFactory.Text("Count", go.transform)));
    }

    /// <summary>
    /// The run menu button in the upper right corner; RunMenuPanel spawns the overlay as its next sibling.
    /// </summary>
    internal static RunMenuPanel RunMenuButton(Transform parent)
    {
        var button = UiFactory.Button("RunMenuButton", parent, "Menu");
        var rect = (RectTransform)button.transform;
        // Anchors and pivot all sit at (1, 1), which pins the button to the parent's upper right
        // corner.
        rect.anchorMin = rect.anchorMax = rect.pivot = Vector2.one;
        // RunMenuPanel lives on the button itself, so the overlay it spawns becomes the button's
        // next sibling under the same parent.
        return button.gameObject.AddComponent<RunMenuPanel>();
    }

    /// <summary>
    /// The rewards window (starts hidden) over a backdrop that takes the clicks meant for what lies
    /// under it; its first child "Panel" is the visual panel.
    /// </summary>
    internal static RewardsManager RewardsWindow(Transform parent)
    {
        var window = UiFactory.Object("RewardsWindow", parent, active: false);
        // The stretched Image on the window's root is the backdrop. The visible content lives in
        // Panel.
        UiFactory.Stretch(window.AddComponent<Image>());
        var panel = UiFactory.Add<VerticalLayoutGroup>("Panel", window.transform).transform;
        var title = UiFactory.Text("Title", panel);
        var subtitle = UiFactory.Text("Subtitle", panel);
        var cards = UiFactory.Add<HorizontalLayoutGroup>("Cards", panel).transform;
        var artifacts = UiFactory.Object("Artifacts", panel).transform;
        var shards = UiFactory.Object("Shards", panel);
        var shardText = UiFactory.Text("Amount", shards.transform);
        var ok = UiFactory.Button("OkButton", panel);

        // Containers, the shard section and the OK button are set directly. The title, subtitle
        // and button label go through Wire.
        var rewards = window.AddComponent<RewardsManager>();
        rewards.cardContainer = cards;
        rewards.artifactContainer = artifacts;
        rewards.bloodShardText = shardText;
        rewards.bloodShardSection = shards;
        rewards.okButton = ok;
        return UiFactory.Wire(rewards,
            ("titleText", title),
            ("subtitleText", subtitle),
            ("confirmButtonText", UiFactory.Label(ok)));
    }

    /// <summary>
    /// The event, rest and shop windows each cover the map, so their backdrop takes the clicks meant
    /// for the nodes under them.
    /// </summary>
    static EventWindowController EventWindow(Transform parent)
    {
        var window = UiFactory.Object("EventWindow", parent, active: false);
        UiFactory.Stretch(window.AddComponent<Image>());
        window.AddComponent<VerticalLayoutGroup>();
        var controller = window.AddComponent<EventWindowController>();
        controller.eventImage = UiFactory.Image("Image", window.transform);
        controller.bodyText = UiFactory.Text("Body", window.transform);
        controller.resultText = UiFactory.Text("Result", window.transform);
        // The choices' CanvasGroup and their container are the same object, so the group's alpha
        // and interactivity apply to every choice button together.
        controller.choiceGroup = UiFactory.Add<CanvasGroup>("Choices", window.transform);
        controller.choiceContainer = controller.choiceGroup.transform;
        controller.choiceGroup.gameObject.AddComponent<VerticalLayoutGroup>();
        // RegisterPrefabs must have run first. Resources.Load returns null for an unregistered
        // path, and the GetComponent call would then throw.
        controller.choiceButtonPrefab = Resources.Load<GameObject>("Prefabs/EventChoiceButton").GetComponent<Button>();
        // The event music clip carries its resource path as its name.
        controller.eventMusic = new AudioClip { name = "Audio/Music/Event" };
        return controller;
    }

    static RestWindowController RestWindow(Transform parent)
    {
        var window = UiFactory.Object("RestWindow", parent, active: false);
        UiFactory.Stretch(window.AddComponent<Image>());
        window.AddComponent<VerticalLayoutGroup>();
        var controller = window.AddComponent<RestWindowController>();
        // The title is kept in a local and passed only through Wire, next to the upgrade, remove
        // and leave labels.
        var title = UiFactory.Text("Title", window.transform);
        controller.descriptionText = UiFactory.Text("Description", window.transform);
        controller.healButton = UiFactory.Button("HealButton", window.transform);
        controller.upgradeButton = UiFactory.Button("UpgradeButton", window.transform);
        controller.removeButton = UiFactory.Button("RemoveButton", window.transform);
        controller.leaveButton = UiFactory.Button("LeaveButton", window.transform);
        return UiFactory.Wire(controller,
            ("titleText", title),
            ("upgradeButtonText", UiFactory.Label(controller.upgradeButton)),
            ("removeButtonText", UiFactory.Label(controller.removeButton)),
            ("leaveButtonText", UiFactory.Label(controller.leaveButton)));
    }

    static ShopWindowController ShopWindow(Transform parent)
    {
        var window = UiFactory.Object("ShopWindow", parent, active: false);
        var t = window.transform;
        UiFactory.Stretch(window.AddComponent<Image>());
        window.AddComponent<VerticalLayoutGroup>();
        var shop = window.AddComponent<ShopWindowController>();
        var title = UiFactory.Text("Title", t);
        shop.quoteText = UiFactory.Text("Quote", t);
        shop.cardContainer = UiFactory.Add<HorizontalLayoutGroup>("Cards", t).transform;
        shop.artifactContainer = UiFactory.Add<HorizontalLayoutGroup>("Artifacts", t).transform;
        shop.cardRemovalButton = UiFactory.Button("RemovalButton", t);
        // Each service button holds its own "Price" text as a child, so the price sits inside the
        // button.
        shop.cardRemovalPriceText = UiFactory.Text("Price", shop.cardRemovalButton.transform);
        shop.cardUpgradeButton = UiFactory.Button("UpgradeButton", t);
        shop.cardUpgradePriceText = UiFactory.Text("Price", shop.cardUpgradeButton.transform);
        shop.closeButton = UiFactory.Button("CloseButton", t);

        // The confirm overlay is a child of the shop window and starts inactive, so it shows only
        // above the shop and only when turned on.
        var overlay = UiFactory.Object("ConfirmOverlay", t, active: false);
        shop.confirmOverlay = overlay.AddComponent<ShopConfirmOverlay>();
        shop.confirmOverlay.background = overlay.AddComponent<Image>();
        shop.confirmOverlay.label = UiFactory.Text("Label", overlay.transform);

        // Both slot templates are loaded back from their registered paths, so the slots must be
        // registered before Build runs.
        shop.shopCardSlotPrefab = Resources.Load<GameObject>("Prefabs/ShopCardSlot");
        shop.shopArtifactSlotPrefab = Resources.Load<GameObject>("Prefabs/ShopArtifactSlot");
        return UiFactory.Wire(shop,
            ("shopTitleText", title),
            ("closeButtonText", UiFactory.Label(shop.closeButton)),
            ("cardRemovalLabelText", UiFactory.Label(shop.cardRemovalButton)),
            ("cardUpgradeLabelText", UiFactory.Label(shop.cardUpgradeButton)));
    }

    /// <summary>
    /// Builds the map's prefabs, registers each under "Prefabs/&lt;Name&gt;" and sets its registry field.
    /// </summary>
    public static void RegisterPrefabs(PrefabRegistry registry)
    {
        // KeywordEntry and EventChoiceButton come first because CompositeTooltip and the event
        // window load them by path. Their components are kept only in the resource registry.
        Register(KeywordEntry());
        Register(EventChoiceButton());
        registry.card = Register(Card());
        registry.artifact = Register(Artifact());
        registry.mapNode = Register(MapNode());
        registry.mapConnectionLine = Register(ConnectionLine());
        registry.deckViewWindow = Register(DeckViewWindow());
        // RunMenuOverlay returns a GameObject, while Register takes a Component. Its transform
        // goes in, and the GameObject is taken back out.
        registry.runMenuOverlay = Register(RunMenuOverlay().transform).gameObject;
        registry.textTooltip = Register(TextTooltip());
        registry.artifactImageTooltip = Register(ArtifactImageTooltip());
        // The card image tooltip has no children. It is just a named template carrying
        // CardImageTooltipView.
        registry.cardImageTooltip = Register(Prefab("CardImageTooltip").AddComponent<CardImageTooltipView>());
        registry.compositeTooltip = Register(CompositeTooltip());
        registry.resourceNumber = Register(ResourceNumber());
        // The card back is a Sprite named "CardBack". It is stored in the registry but not
        // registered as a resource.
        registry.cardBackSprite = new Sprite { name = "CardBack" };
        Register(ShopCardSlot());
        Register(ShopArtifactSlot());
    }

    static T Register<T>(T component) where T : Component
    {
        // The path comes from the GameObject's name, so Card registers as "Prefabs/Card". Renaming
        // a template changes every lookup path.
        Player.RegisterResource("Prefabs/" + component.gameObject.name, component.gameObject);
        return component;
    }

    static GameObject Prefab(string name)
    {
        // Every map template starts inactive with no parent, so none of its components run until
        // it is instantiated.
        return UiFactory.Object(name, null, active: false);
    }

    static CardView Card()
    {
        var root = Prefab("Card");
        var t = root.transform;
        ((RectTransform)t).sizeDelta = new Vector2(200f, 280f);
        // The root Image is handed to CardView as raycastImage. The outline starts disabled.
        var raycast = root.AddComponent<Image>();
        var outline = root.AddComponent<SpriteOutline>();
        outline.enabled = false;
        var view = root.AddComponent<CardView>();
        var background = UiFactory.Image("Background", t);
        var artBorder = UiFactory.Image("ArtBorder", t);
        var titleBackground = UiFactory.Image("TitleBackground", t);
        view.artImage = UiFactory.Image("Art", t);
        view.nameText = UiFactory.Text("Name", t);
        view.bloodPriceText = UiFactory.Text("BloodPrice", t);
        view.descriptionText = UiFactory.Text("Description", t);
        // The cross overlay starts hidden.
        var cross = UiFactory.Image("Cross", t);
        cross.gameObject.SetActive(false);
        view.upgradePreviewContainer = UiFactory.Object("UpgradePreview", t).transform;
        return UiFactory.Wire(view,
            ("cardBackground", background),
            ("artBorder", artBorder),
            ("titleBackground", titleBackground),
            ("raycastImage", raycast),
            ("outline", outline),
            ("crossOverlay", cross),
            ("classIcon", UiFactory.Image("ClassIcon", t)),
            ("attackTypeIcon", UiFactory.Image("AttackIcon", t).gameObject),
            ("skillTypeIcon", UiFactory.Image("SkillIcon", t).gameObject));
    }

    static ArtifactView Artifact()
    {
        var root = Prefab("Artifact");
        var view = root.AddComponent<ArtifactView>();
        return UiFactory.Wire(view,
            ("iconImage", UiFactory.Image("Icon", root.transform)),
            ("stacksText", UiFactory.Text("Stacks", root.transform)));
    }

    /// <summary>
    /// Anchored at the lower left of the nodes panel, where MapManager.PositionNodes measures from.
    /// </summary>
    static MapNodeView MapNode()
    {
        var root = Prefab("MapNode");
        var rect = (RectTransform)root.transform;
        // Both anchors at (0, 0) make anchoredPosition a distance from the lower left of the nodes
        // panel. The node is 60 by 60 units.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.zero;
        rect.sizeDelta = new Vector2(60f, 60f);
        var view = root.AddComponent<MapNodeView>();
        var background = UiFactory.Image("Background", root.transform);
        var icon = UiFactory.Image("Icon", root.transform);
        var types = (NodeType[])Enum.GetValues(typeof(NodeType));
        // The tooltip's title and description of each node type, in NodeType order.
        string[,] texts =
        {
            { "Start", "Where your way through this floor begins." },
            { "Battle", "Fight a group of enemies for cards and blood shards." },
            { "Elite Battle", "Fight a strong enemy for a richer reward and an artifact." },
            { "Boss", "The guardian of the floor. Defeat it to go on." },
            { "Rest Site", "Heal, upgrade a card or let one go." },
            { "Shop", "Spend blood shards on cards, artifacts and services." },
            { "Event", "Something unknown waits here: a choice, a find or a fight." },
            { "Reward", "Take cards, an artifact and blood shards without a fight." },
        };
        // texts is indexed by position in NodeType. Its eight rows must line up with the enum's
        // values, and an enum with more than eight values would index past the table and throw.
        view.nodeTypeMappings = new NodeTypeMapping[types.Length];
        for (int i = 0; i < types.Length; i++)
            view.nodeTypeMappings[i] = new NodeTypeMapping { nodeType = types[i], icon = new Sprite { name = types[i].ToString() }, displayName = new LocalizedString { En = texts[i, 0] }, description = new LocalizedString { En = texts[i, 1] } };
        return UiFactory.Wire(view,
            ("iconImage", icon),
            ("backgroundImage", background),
            ("iconOutline", icon.gameObject.AddComponent<SpriteOutline>()));
    }

    /// <summary>
    /// Pivoted at its left end: MapConnectionLine places it at the start node and stretches it.
    /// </summary>
    static MapConnectionLine ConnectionLine()
    {
        var root = Prefab("MapConnectionLine");
        var rect = (RectTransform)root.transform;
        // The zero width and 4-unit height leave the length to MapConnectionLine.
        rect.pivot = new Vector2(0f, 0.5f);
        rect.sizeDelta = new Vector2(0f, 4f);
        var image = root.AddComponent<Image>();
        return UiFactory.Wire(root.AddComponent<MapConnectionLine>(), ("lineImage", image));
    }

    static DeckViewWindow DeckViewWindow()
    {
        var root = Prefab("DeckViewWindow");
        UiFactory.Stretch(root.transform);
        // Class selection opens it inside its own layout, which leaves it stretched over the window.
        root.AddComponent<LayoutElement>().ignoreLayout = true;
        root.AddComponent<Image>();
        root.AddComponent<VerticalLayoutGroup>();
        var window = root.AddComponent<DeckViewWindow>();
        var title = UiFactory.Text("Title", root.transform);
        var cards = UiFactory.Add<GridLayoutGroup>("Cards", root.transform);
        var confirm = UiFactory.Button("ConfirmButton", root.transform);
        // Confirm and cancel are both built here, and each label is wired next to its button.
        var cancel = UiFactory.Button("CancelButton", root.transform);
        return UiFactory.Wire(window,
            ("titleText", title),
            ("cardContainer", cards.transform),
            ("confirmButton", confirm),
            ("cancelButton", cancel),
            ("confirmButtonText", UiFactory.Label(confirm)),
            ("cancelButtonText", UiFactory.Label(cancel)));
    }

    /// <summary>
    /// The paths RunMenuPanel finds: "Background", "Panel/SettingsButton", "Panel/SaveAndBackButton",
    /// "Panel/AbandonRunButton". The labels are written here: RunMenuPanel looks them up after hiding
    /// the overlay, when GetComponentInChildren finds none.
    /// </summary>
    static GameObject RunMenuOverlay()
    {
        var root = Prefab("RunMenuOverlay");
        UiFactory.Stretch(root.transform);
        // A full-size Background button lies under the panel, so a click beside the panel lands on
        // it.
        UiFactory.Stretch(UiFactory.Button("Background", root.transform));
        // Panel holds the three named buttons whose paths RunMenuPanel looks up.
        var panel = UiFactory.Add<VerticalLayoutGroup>("Panel", root.transform).transform;
        UiFactory.Button("SettingsButton", panel, "Settings");
        UiFactory.Button("SaveAndBackButton", panel, "Save and Back");
        UiFactory.Button("AbandonRunButton", panel, "Abandon Run");
        return root;
    }

    static TextTooltipView TextTooltip()
    {
        var root = Prefab("TextTooltip");
        // The bare LayoutElement gives the tooltip an element that layout groups can size.
        root.AddComponent<LayoutElement>();
        var view = root.AddComponent<TextTooltipView>();
        var description = UiFactory.Text("Description", root.transform);
        // The description carries an InlineLinkTooltipHandler; the title does not.
        description.gameObject.AddComponent<InlineLinkTooltipHandler>();
        return UiFactory.Wire(view,
            ("titleText", UiFactory.Text("Title", root.transform)),
            ("descriptionText", description));
    }

    static ArtifactImageTooltipView ArtifactImageTooltip()
    {
        var root = Prefab("ArtifactImageTooltip");
        var view = root.AddComponent<ArtifactImageTooltipView>();
        return UiFactory.Wire(view,
            ("iconImage", UiFactory.Image("Icon", root.transform)),
            ("nameText", UiFactory.Text("Name", root.transform)),
            ("descriptionText", UiFactory.Text("Description", root.transform)),
            ("flavourText", UiFactory.Text("Flavour", root.transform)));
    }

    static KeywordEntry KeywordEntry()
    {
        var root = Prefab("KeywordEntry");
        var entry = root.AddComponent<KeywordEntry>();
        return UiFactory.Wire(entry,
            ("titleText", UiFactory.Text("Title", root.transform)),
            ("descriptionText", UiFactory.Text("Description", root.transform)));
    }

    static CompositeTooltipView CompositeTooltip()
    {
        var root = Prefab("CompositeTooltip");
        var view = root.AddComponent<CompositeTooltipView>();
        return UiFactory.Wire(view,
            ("keywordsContainer", UiFactory.Object("Keywords", root.transform).transform),
            ("artifactsContainer", UiFactory.Object("Artifacts", root.transform).transform),
            ("cardsContainer", UiFactory.Object("Cards", root.transform).transform),
            ("keywordEntryPrefab", Resources.Load<GameObject>("Prefabs/KeywordEntry").GetComponent<KeywordEntry>()));
    }

    static FloatingNumberView ResourceNumber()
    {
        var root = Prefab("ResourceNumber");
        var view = root.AddComponent<FloatingNumberView>();
        view.canvasGroup = root.AddComponent<CanvasGroup>();
        // Like the damage number, the resource number ignores raycasts, so it never blocks the HUD
        // beneath it.
        view.canvasGroup.blocksRaycasts = false;
        view.text = UiFactory.Text("Text", root.transform);
        return view;
    }

    /// <summary>
    /// A Button with its click sound, a "Text" label and the tooltip of the choice's effects.
    /// </summary>
    static Button EventChoiceButton()
    {
        var root = Prefab("EventChoiceButton");
        root.AddComponent<Image>();
        // The click sound component sits on the same object as the Button.
        root.AddComponent<UIClickSound>();
        var button = root.AddComponent<Button>();
        UiFactory.Text("Text", root.transform);
        root.AddComponent<EventChoiceTooltipHandler>();
        // The window fades each choice in through it.
        root.AddComponent<CanvasGroup>();
        return button;
    }

    static ShopCardSlot ShopCardSlot()
    {
        var root = Prefab("ShopCardSlot");
        // The shop slots stack their content container above the price text in a vertical layout.
        root.AddComponent<VerticalLayoutGroup>();
        var slot = root.AddComponent<ShopCardSlot>();
        return UiFactory.Wire(slot,
            ("cardViewContainer", UiFactory.Object("Card", root.transform).transform),
            ("priceText", UiFactory.Text("Price", root.transform)));
    }

    static ShopArtifactSlot ShopArtifactSlot()
    {
        var root = Prefab("ShopArtifactSlot");
        root.AddComponent<VerticalLayoutGroup>();
        var slot = root.AddComponent<ShopArtifactSlot>();
        return UiFactory.Wire(slot,
            ("artifactViewContainer", UiFactory.Object("Artifact", root.transform).transform),
            ("priceText", UiFactory.Text("Price", root.transform)));
    }
}
