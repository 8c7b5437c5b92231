/*
 * Builds the battle scene's canvas and the battle prefabs in code. Build creates the root canvas
 * inactive, puts each manager on its own child, and assigns the references that other components
 * read. It then activates the canvas, so every Awake sees finished fields. The hand, piles and
 * end-turn button sit under one CanvasGroup that is handed to AnimationManager. The HUD, rewards
 * window and run menu come from MapSceneBuilder. RegisterPrefabs builds inactive, parentless
 * templates, stores each in PrefabRegistry and registers it under a "Prefabs/..." path. Area and
 * Place lay out children by anchor fractions of their parent.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds BattleScene (BattleManager on the root canvas with the battle managers, piles, hand,
/// targeting, animation layer, choices, rewards, deck view and demo end panel) and the battle's
/// prefabs: unit, status, damage number, targeting line, environment and the tutorial's overlay,
/// text and death window.
/// </summary>
public static class BattleSceneBuilder
{
    /// <summary>
    /// Builds the scene inactive, wires it, then activates it, so BattleManager.Awake (on the root)
    /// runs before the Awake of the piles and the other managers.
    /// </summary>
    public static void Build()
    {
        var canvas = UiFactory.Canvas("Canvas");
        // Unity runs no Awake on an inactive object, so no component added below starts until the
        // canvas is activated at the end.
        canvas.SetActive(false);
        Transform root = canvas.transform;
        var battle = canvas.AddComponent<BattleManager>();
        // Resources.Load returns null when no BattleUnit asset exists at "Units/Player", which
        // leaves playerUnit unset.
        battle.playerUnit = Resources.Load<BattleUnit>("Units/Player");
        // Environment is the canvas's first child, so it renders behind every sibling added after
        // it: units, hand, windows and overlays.
        battle.environmentParent = UiFactory.Stretch(UiFactory.Object("Environment", root).transform);

        var units = UiFactory.Add<BattleUnitManager>("Units", root);
        UiFactory.Stretch(units);
        // With Area's fractions the player side spans 10% to 40% of the width and 35% to 75% of
        // the height. The enemies take the matching band from 50% to 90%.
        units.playerHolder = Area("PlayerSide", units.transform, 0.1f, 0.35f, 0.4f, 0.75f);
        units.enemiesHolder = Area("Enemies", units.transform, 0.5f, 0.35f, 0.9f, 0.75f);
        // Only the enemy side gets a layout group, which lines up several enemies in a row.
        units.enemiesHolder.gameObject.AddComponent<HorizontalLayoutGroup>();
        battle.unitManager = units;

        // Hand, piles and the end-turn button share the group that AnimationManager locks.
        var group = UiFactory.Add<CanvasGroup>("Battle", root);
        UiFactory.Stretch(group);
        var hand = UiFactory.Add<HandView>("Hand", group.transform);
        // The hand takes the middle 60% of the screen width and its bottom quarter.
        Place(hand, 0.2f, 0f, 0.8f, 0.25f);
        hand.minCardSpacing = 100f;
        hand.maxCardSpacing = 160f;
        hand.maxSpreadAngle = 20f;
        hand.distance1Displacement = 40;
        hand.distance2Displacement = 20;
        hand.cardContainer = UiFactory.Stretch(UiFactory.Object("Cards", hand.transform).transform);
        // Both play spaces cover the same rect: the full width from 30% of the height to the top.
        // That leaves a strip between 25% and 30% above the hand that neither covers.
        hand.playSpace = Area("PlaySpace", group.transform, 0f, 0.3f, 1f, 1f);
        hand.clickPlaySpace = Area("ClickPlaySpace", group.transform, 0f, 0.3f, 1f, 1f);

        // The card manager hangs off the root, but its piles are built under the locked group, so
        // the lock still covers them.
        var cards = UiFactory.Add<BattleCardManager>("CardManager", root);
        cards.handLayout = hand;
        // The hideWhenEmpty argument is false for draw and discard, which always show. It is true
        // for the liquefy and consumed piles.
        cards.drawPile = Pile("DrawPile", group.transform, "Draw pile", false);
        cards.discardPile = Pile("DiscardPile", group.transform, "Discard pile", false);
        cards.liquefyPile = Pile("LiquefyPile", group.transform, "Liquefied cards", true);
        cards.consumedPile = Pile("ConsumedPile", group.transform, "Consumed cards", true);
        // The draw and discard piles sit in the lower left and lower right corners, each 8% wide
        // and 13% high. Consumed stacks above draw, and liquefy stacks above discard.
        Place(cards.drawPile, 0.02f, 0.02f, 0.1f, 0.15f);
        Place(cards.discardPile, 0.9f, 0.02f, 0.98f, 0.15f);
        Place(cards.liquefyPile, 0.9f, 0.16f, 0.98f, 0.29f);
        Place(cards.consumedPile, 0.02f, 0.16f, 0.1f, 0.29f);
        battle.cardManager = cards;

        var turns = UiFactory.Add<PlayerTurnManager>("TurnManager", root);
        // The button is parented to the shared group rather than to TurnManager, so the animation
        // lock also disables it.
        turns.endTurnButton = UiFactory.Button("EndTurnButton", group.transform);
        Place(turns.endTurnButton, 0.85f, 0.3f, 0.97f, 0.38f);
        UiFactory.Wire(turns, ("endTurnButtonText", UiFactory.Label(turns.endTurnButton)));
        // The click handler is attached here on the built button, so clicking it calls EndTurn on
        // this TurnManager.
        turns.endTurnButton.onClick.AddListener(turns.EndTurn);
        battle.playerTurnManager = turns;

        // Choices and Targeting start inactive. Activating them with the canvas does not make them
        // active.
        var choices = UiFactory.Add<ChoicesPlace>("Choices", root, active: false);
        UiFactory.Stretch(choices);
        choices.originalCardPlace = Area("OriginalCard", choices.transform, 0.45f, 0.6f, 0.55f, 0.9f);
        choices.choiceContainer = Area("ChoiceCards", choices.transform, 0.2f, 0.25f, 0.8f, 0.55f);
        choices.choiceContainer.gameObject.AddComponent<HorizontalLayoutGroup>();
        battle.choicesPlace = choices;

        var targeting = UiFactory.Add<Targeting>("Targeting", root, active: false);
        UiFactory.Stretch(targeting);
        targeting.linesRect = UiFactory.Stretch(UiFactory.Object("Lines", targeting.transform).transform);
        targeting.currentTargetLine = UiFactory.Add<TargetingLine>("CurrentLine", targeting.linesRect);
        ((RectTransform)targeting.currentTargetLine.transform).pivot = new Vector2(0f, 0.5f);
        battle.targeting = targeting;

        // Added after units, hand and choices, so as a later sibling the animation layer draws
        // over them.
        var animation = UiFactory.Add<AnimationManager>("AnimationLayer", root);
        animation.animationLayer = UiFactory.Stretch(animation);
        // Both animators share the AnimationLayer object with AnimationManager, which holds
        // references to them.
        animation.cardAnimator = animation.gameObject.AddComponent<CardAnimator>();
        animation.unitAnimator = animation.gameObject.AddComponent<UnitAnimator>();
        animation.battleInteractionGroup = group;
        battle.animationManager = animation;

        // The same HUD, rewards window and run menu button (over the rewards) as MapScene.
        Transform hud = MapSceneBuilder.Hud(root);
        battle.resourcesDisplay = MapSceneBuilder.ResourcesDisplay(hud);
        battle.metaDeckView = MapSceneBuilder.DeckCounter(hud);
        battle.rewardsManager = MapSceneBuilder.RewardsWindow(root);
        MapSceneBuilder.RunMenuButton(root);

        // This instantiates the registry's deck view template, so
        // PrefabRegistry.Instance.deckViewWindow must already be set by
        // MapSceneBuilder.RegisterPrefabs before Build runs.
        battle.deckViewWindow = Object.Instantiate(PrefabRegistry.Instance.deckViewWindow, root);
        battle.deckViewWindow.name = "DeckView";
        battle.deckViewWindow.gameObject.SetActive(false);

        // DemoEndPanel.Show finds "Window" and "Window/ExitButton"; the body is the first text.
        var demoEnd = UiFactory.Add<DemoEndPanel>("DemoEndPanel", root, active: false);
        // A full-screen Image behind the window receives the clicks meant for the battle
        // underneath.
        UiFactory.Stretch(demoEnd.gameObject.AddComponent<Image>());
        Transform window = UiFactory.Image("Window", demoEnd.transform).transform;
        UiFactory.Text("Text", window);
        UiFactory.Button("ExitButton", window);
        battle.demoEndPanel = demoEnd;

        // Activation runs Awake in hierarchy order: BattleManager on the root goes first, then the
        // children in sibling order.
        canvas.SetActive(true);
    }

    /// <summary>
    /// Builds and registers the battle unit, status, damage number, targeting line, environment and
    /// tutorial prefabs.
    /// </summary>
    public static void RegisterPrefabs(PrefabRegistry registry)
    {
        // The unit template is a bare GameObject, so it is registered by its GameObject, not
        // through a component.
        registry.battleUnit = BattleUnit();
        Player.RegisterResource("Prefabs/BattleUnit", registry.battleUnit);

        // With a null parent and active set to false, each template stays inert until it is
        // instantiated.
        var status = UiFactory.Add<StatusView>("Status", null, active: false);
        UiFactory.Wire(status, ("icon", UiFactory.Image("Icon", status.transform)), ("stacksText", UiFactory.Text("Stacks", status.transform)));
        Player.RegisterResource("Prefabs/Status", status.gameObject);
        registry.status = status;

        var number = UiFactory.Add<FloatingNumberView>("DamageNumber", null, active: false);
        number.canvasGroup = number.gameObject.AddComponent<CanvasGroup>();
        // The floating number ignores raycasts, so it never takes a click from the unit or card
        // beneath it.
        number.canvasGroup.blocksRaycasts = false;
        number.text = UiFactory.Text("Text", number.transform);
        Player.RegisterResource("Prefabs/DamageNumber", number.gameObject);
        registry.damageNumber = number;

        // Lines start at their pivot and stretch along x; the child text shows the pick order.
        var line = UiFactory.Add<Image>("TargetingLine", null, active: false);
        line.rectTransform.pivot = new Vector2(0f, 0.5f);
        UiFactory.Text("Order", line.transform);
        Player.RegisterResource("Prefabs/TargetingLine", line.gameObject);
        registry.targetingLine = line.gameObject;

        var crypt = UiFactory.Add<Image>("Crypt", null, active: false);
        UiFactory.Stretch(crypt);
        // The battle's ground: a click there lands on no UI object.
        crypt.raycastTarget = false;
        // The guid "env-crypt" is the identifier this environment is known by through its
        // EnvironmentId.
        crypt.gameObject.AddComponent<EnvironmentId>().guid = "env-crypt";
        Player.RegisterResource("Prefabs/Environments/Crypt", crypt.gameObject);

        var overlay = UiFactory.Add<Image>("TutorialOverlay", null, active: false);
        UiFactory.Stretch(overlay);
        // The overlay holds the spotlight filter, its CanvasGroup and the sequence player on one
        // object. The player gets them through Wire, together with a stretched "Texts" container.
        var spotlight = overlay.gameObject.AddComponent<SpotlightRaycastFilter>();
        var overlayGroup = overlay.gameObject.AddComponent<CanvasGroup>();
        var sequencePlayer = overlay.gameObject.AddComponent<TutorialSequencePlayer>();
        UiFactory.Wire(sequencePlayer, ("spotlight", spotlight), ("canvasGroup", overlayGroup),
            ("textContainer", UiFactory.Stretch(UiFactory.Object("Texts", overlay.transform).transform)));
        Player.RegisterResource("Prefabs/TutorialOverlay", overlay.gameObject);
        registry.tutorialOverlay = sequencePlayer;

        // The tutorial text template is a bare TextMeshProUGUI with no layout of its own.
        var text = UiFactory.Add<TextMeshProUGUI>("TutorialText", null, active: false);
        Player.RegisterResource("Prefabs/TutorialText", text.gameObject);
        registry.tutorialText = text;

        var death = UiFactory.Add<TutorialDeathWindow>("TutorialDeathWindow", null, active: false);
        UiFactory.Stretch(death);
        // The Image on the stretched root acts as the death window's full-screen backdrop.
        death.gameObject.AddComponent<Image>();
        var message = UiFactory.Text("Message", death.transform);
        var returnButton = UiFactory.Button("ReturnButton", death.transform);
        UiFactory.Wire(death, ("messageText", message), ("returnButton", returnButton), ("buttonText", UiFactory.Label(returnButton)));
        Player.RegisterResource("Prefabs/TutorialDeathWindow", death.gameObject);
        registry.tutorialDeathWindow = death;
    }

    /// <summary>
    /// The unit prefab: RuntimeBattleUnit and BattleUnitView (with its CanvasGroup and
    /// UIEffectController) on the root, which also takes the targeting clicks; Enemy is added at
    /// runtime and the root is renamed after the unit.
    /// </summary>
    static GameObject BattleUnit()
    {
        // The unit root is inactive and parentless like the other templates. The view and all its
        // parts are children of this one object.
        var root = UiFactory.Object("BattleUnit", null, active: false);
        Transform t = root.transform;
        var view = root.AddComponent<BattleUnitView>();
        view.targetingHandler = root.AddComponent<BattleUnitTargetingHandler>();
        view.targetingHandler.unit = root.GetComponent<RuntimeBattleUnit>();
        view.targetingHandler.selection = UiFactory.Image("Selection", t);
        view.unitSprite = UiFactory.Image("Sprite", t);
        view.spriteScale = 1f;
        view.spriteMinWidth = 150f;
        view.bloodBar = UiFactory.Slider("BloodBar", t);
        // The trail image and the blood text are children of the blood bar slider, so they move
        // and scale with it.
        view.trailingHealthFill = UiFactory.Image("Trail", view.bloodBar.transform);
        view.bloodText = UiFactory.Text("Blood", view.bloodBar.transform);
        view.shieldRect = (RectTransform)UiFactory.Object("Shield", t).transform;
        view.shieldText = UiFactory.Text("Text", view.shieldRect);
        view.bloodIconRect = (RectTransform)UiFactory.Object("BloodIcon", t).transform;
        view.statusContainer = UiFactory.Add<GridLayoutGroup>("Statuses", t);
        view.statusContainer.gameObject.AddComponent<UnitStatusesTooltipHandler>();
        view.testamentContainer = UiFactory.Add<HorizontalLayoutGroup>("Testaments", t);
        view.nameText = UiFactory.Text("Name", t);
        // The name label is built but starts hidden.
        view.nameText.gameObject.SetActive(false);

        var intention = UiFactory.Add<IntentionView>("Intention", t, active: false);
        intention.primaryActionIcon = UiFactory.Image("Primary", intention.transform);
        intention.secondaryActionIcon = UiFactory.Image("Secondary", intention.transform);
        intention.valueText = UiFactory.Text("Value", intention.transform);
        // This builds one mapping for each EnemyIntentionKind value, in enum order. Each icon is a
        // Sprite named "Icons/Intentions/" plus the kind's name, and each English description is
        // that name.
        intention.intentionMappings = Enum.GetValues<EnemyIntentionKind>()
            .Select(kind => new IntentionMapping
            {
                intentionKind = kind,
                icon = new Sprite { name = "Icons/Intentions/" + kind },
                description = new LocalizedString { En = kind.ToString() },
            })
            .ToArray();
        view.intentionView = intention;
        return root;
    }

    /// <summary>
    /// A card pile with its view (a Button showing the count); the piles with hideWhenEmpty hide
    /// while empty.
    /// </summary>
    static CardPile Pile(string name, Transform parent, string pileName, bool hideWhenEmpty)
    {
        var image = UiFactory.Image(name, parent);
        // The view is taken from the same object with GetComponent, not added. The next lines link
        // pile and view to each other.
        var pile = image.gameObject.AddComponent<CardPile>();
        var view = pile.GetComponent<CardPileView>();
        pile.cardPileView = view;
        pile.pileName = pileName;
        view.cardPile = pile;
        view.hideWhenEmpty = hideWhenEmpty;
        // The count label is a child of the pile's own Image.
        view.countText = UiFactory.Text("Count", pile.transform);
        return pile;
    }

    /// <summary>
    /// An empty rect spanning the given fraction of its parent.
    /// </summary>
    static RectTransform Area(string name, Transform parent, float minX, float minY, float maxX, float maxY)
    {
        // Area is an empty object placed by Place, used purely as a positioned holder.
        return Place(UiFactory.Object(name, parent).transform, minX, minY, maxX, maxY);
    }

    /// <summary>
    /// Place overrides the anchors left by Stretch, so the rect spans minX to maxX and minY to maxY
    /// of its parent. For example, (0.9, 0.02, 0.98, 0.15) is the 8%-wide slot near the lower right
    /// corner.
    /// </summary>
    static RectTransform Place(Component component, float minX, float minY, float maxX, float maxY)
    {
        var rect = UiFactory.Stretch(component);
        rect.anchorMin = new Vector2(minX, minY);
        rect.anchorMax = new Vector2(maxX, maxY);
        return rect;
    }
}
