/*
 * Runs the target-picking mode for a card while this component is enabled. OnEnable clears old
 * selections, greys out enemies that cannot be targeted when some carry the provoke status, and
 * attaches selection handlers to hand cards when card targets are needed; OnDisable undoes all of
 * this. Each frame, Update reads the mouse to cancel, cast, or redraw the line from the source
 * card to the cursor plus numbered lines to every selected unit and card. SelectTarget and
 * SelectCardTarget toggle selections and call Cast once both required counts are met. OnEnable
 * reads the mode flags and counts, so they must be set before enabling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Targeting : MonoBehaviour
{
    /// <summary>
    /// Line objects made for the current selections; they are destroyed and rebuilt on every
    /// refresh.
    /// </summary>
    private readonly List<GameObject> selectionLines = new List<GameObject>();
    /// <summary>
    /// Handlers this class added to hand cards, kept so that exactly those components can be
    /// destroyed on disable.
    /// </summary>
    private readonly List<CardTargetSelectionHandler> cardTargetHandlers = new List<CardTargetSelectionHandler>();

    [HideInInspector] 
    public BattleManager battleManager;

    public RectTransform linesRect;
    public TargetingLine currentTargetLine;

    public BattleUnitManager unitManager => battleManager.unitManager;
    public BattleCardManager cardManager => battleManager.cardManager;
    public PlayerTurnManager playerTurnManager => battleManager.playerTurnManager;

    public bool singleTargetDragMode;
    public bool clickPlayMode;
    /// <summary>
    /// amountNeeded is the number of unit targets to pick and cardAmountNeeded the number of card
    /// targets; zero means none of that kind.
    /// </summary>
    public int amountNeeded;
    public int cardAmountNeeded;
    public bool CardStaysInHand => singleTargetDragMode || clickPlayMode;
    
    public List<RuntimeBattleUnit> selectedUnitTargets;
    public List<CardView> selectedCardTargets;

    public CardView sourceCard;
    
    /// <summary>
    /// Set from outside this class; Update reads them to decide whether a left click cancels, and
    /// UpdateCurrentTargetLine uses them for the line colour.
    /// </summary>
    public bool hoveringUnit;
    public bool hoveringCard;

    /// <summary>
    /// The lists are created here because OnEnable, which Unity calls after Awake on activation,
    /// clears them.
    /// </summary>
    public void Awake()
    {
        selectedUnitTargets = new List<RuntimeBattleUnit>();
        selectedCardTargets = new List<CardView>();
    }

    /// <summary>
    /// Provoke restricts targeting: if any enemy has the provoke status, matched by guid, only
    /// those enemies are returned, and otherwise all enemies. A new list is built on every call.
    /// </summary>
    public List<RuntimeBattleUnit> GetValidEnemyTargets()
    {
        string provokeGuid = AssetRegistry.Instance.provokeStatus.guid;
        var provokedEnemies = unitManager.enemies
            .Where(e => e.statuses.Any(s => s.guid == provokeGuid))
            .ToList();

        return provokedEnemies.Count > 0 ? provokedEnemies : unitManager.enemies.ToList();
    }

    public void OnEnable()
    {
        selectedUnitTargets.Clear();
        selectedCardTargets.Clear();
        // The cursor line shows only while some unit or card target is still to be picked.
        currentTargetLine.gameObject.SetActive(amountNeeded > 0 || cardAmountNeeded > 0);

        if (amountNeeded > 0)
        {
            var validTargets = GetValidEnemyTargets();
            // The unit count is capped at one more than the number of provoked enemies; for
            // example, with 1 of 3 enemies provoked and 3 targets needed, amountNeeded becomes 2.
            // Enemies that are not provoked are greyed out.
            if (validTargets.Count < unitManager.enemies.Count)
            {
                // there's some provokers, so only can target them
                amountNeeded = Math.Min(amountNeeded, validTargets.Count + 1);
                float greyscaleFactor = SharedConfig.Instance.UIEffects.CardGreyscale;
                foreach (var unit in unitManager.enemies)
                {
                    if (!validTargets.Contains(unit))
                    {
                        unit.view.effectController.SetGreyscale(greyscaleFactor);
                    }
                }
            }
        }

        if (cardAmountNeeded > 0)
        {
            EnableCardTargetHandlers();
        }

        // Moves the lines container to the end of its parent's children, so it draws above its
        // siblings.
        linesRect.SetAsLastSibling();
    }

    public void OnDisable()
    {
        // Greyscale is cleared on every unit, not only on the enemies greyed in OnEnable.
        foreach (var unit in unitManager.AllUnits())
        {
            unit.view.effectController.SetGreyscale(0);
        }
        DisableCardTargetHandlers();
        ClearSelectionLines();
    }
    
    /// <summary>
    /// Branch order matters: a right click cancels first, and card targeting is checked before the
    /// click-play branches, so a click-play card that also needs card targets takes the card
    /// branch.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonDown(1)) // right click cancels
        {
            playerTurnManager.CancelTargeting();
            return;
        }

        if (cardAmountNeeded > 0)
        {
            // Any left click that isn't on a unit or card cancels
            if (Input.GetMouseButtonDown(0) && !hoveringCard && !hoveringUnit)
            {
                playerTurnManager.CancelTargeting();
                return;
            }

            UpdateCurrentTargetLine();
            UpdateSelectionLines();
        }
        else if (clickPlayMode && amountNeeded == 0)
        {
            // Click-play with no unit targets: the card's outline shows whether the cursor is in
            // the play space, and a left click casts there or cancels anywhere else.
            bool inPlaySpace = cardManager.handLayout.IsInClickPlaySpace(Input.mousePosition);
            sourceCard.outline.enabled = inPlaySpace;
            if (Input.GetMouseButtonDown(0))
            {
                if (inPlaySpace)
                {
                    playerTurnManager.Cast();
                }
                else
                {
                    playerTurnManager.CancelTargeting();
                }
            }
        }
        else if (clickPlayMode && Input.GetMouseButtonDown(0) && !hoveringUnit)
        {
            // Click outside of enemy units while in targeting mode = cancel
            playerTurnManager.CancelTargeting();
        }
        else // Old style (Single-target), or enemy action targeting
        {
            // Drag mode draws only the cursor line; the other modes also redraw the numbered lines
            // to every selection.
            UpdateCurrentTargetLine();
            if (!singleTargetDragMode) UpdateSelectionLines();
        }
    }

    /// <summary>
    /// Non-enemy units are always valid; an enemy must also be among the provoked enemies whenever
    /// any are provoked.
    /// </summary>
    public bool IsValidUnitTarget(RuntimeBattleUnit target)
    {
        return !unitManager.enemies.Contains(target) || GetValidEnemyTargets().Contains(target);
    }

    /// <summary>
    /// Clicking the most recent selection again removes it, clicking an earlier one does nothing,
    /// and duplicates are never added. For example, with amountNeeded 2 and no card targets,
    /// selecting A and then B casts, but selecting A twice just clears A.
    /// </summary>
    public void SelectTarget(RuntimeBattleUnit target)
    {
        if (!IsValidUnitTarget(target)) return;
        if (selectedUnitTargets.LastOrDefault() == target)
        {
            selectedUnitTargets.RemoveAt(selectedUnitTargets.Count - 1);
            return;
        }

        if (selectedUnitTargets.Contains(target)) return;

        selectedUnitTargets.Add(target);

        // The equality check means Cast fires only on the selection that reaches the unit count,
        // and only once the card count is also met.
        if (selectedUnitTargets.Count == amountNeeded && selectedCardTargets.Count >= cardAmountNeeded)
        {
            playerTurnManager.Cast();
        }
    }

    /// <summary>
    /// Same toggle and cast rules as SelectTarget, but cards get no validity check.
    /// </summary>
    public void SelectCardTarget(CardView card)
    {
        if (selectedCardTargets.LastOrDefault() == card)
        {
            selectedCardTargets.RemoveAt(selectedCardTargets.Count - 1);
            return;
        }

        if (selectedCardTargets.Contains(card)) return;

        selectedCardTargets.Add(card);

        if (selectedCardTargets.Count == cardAmountNeeded && selectedUnitTargets.Count >= amountNeeded)
        {
            playerTurnManager.Cast();
        }
    }

    /// <summary>
    /// Only the cards in hand when this runs receive a handler; each handler gets back-references
    /// to this component, its card and the hand layout.
    /// </summary>
    private void EnableCardTargetHandlers()
    {
        var handLayout = cardManager.handLayout;
        foreach (var card in cardManager.hand)
        {
            var handler = card.gameObject.AddComponent<CardTargetSelectionHandler>();
            handler.targeting = this;
            handler.cardView = card;
            handler.handView = handLayout;
            cardTargetHandlers.Add(handler);
        }
    }

    private void DisableCardTargetHandlers()
    {
        foreach (var handler in cardTargetHandlers)
        {
            // The null check skips handlers whose card objects have already been destroyed.
            if (handler != null) Destroy(handler);
        }
        cardTargetHandlers.Clear();

        // Reset so that a stale hover flag does not block the left-click cancel in the next
        // targeting session.
        hoveringCard = false;
    }

    /// <summary>
    /// Stretches the cursor line from the source card to the mouse in linesRect's local space. A
    /// null camera treats both points as overlay-canvas screen points, so the card's transform
    /// position is used directly. The line sits at the start point, its width is set to the
    /// distance, and it is rotated by the atan2 angle; for example, an offset of (100, 100) gives a
    /// width of about 141 and 45 degrees.
    /// </summary>
    private void UpdateCurrentTargetLine()
    {
        var canvasRect = linesRect;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            canvasRect, sourceCard.transform.position, null, out Vector2 startLocal);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            canvasRect, Input.mousePosition, null, out Vector2 endLocal);

        Vector2 direction = endLocal - startLocal;
        float distance = direction.magnitude;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        bool overValidTarget = hoveringUnit || hoveringCard;
        // Red while over a unit or card, white otherwise.
        currentTargetLine.image.color = overValidTarget ? Color.red : Color.white;

        var lineRect = (RectTransform) currentTargetLine.transform;
        lineRect.anchoredPosition = startLocal;
        lineRect.sizeDelta = new Vector2(distance, lineRect.sizeDelta.y);
        lineRect.rotation = Quaternion.Euler(0, 0, angle);
    }

    /// <summary>
    /// Rebuilds every selection line on each call. Units are numbered first, starting from 1, and
    /// cards continue the count; for example, 2 units and 1 card get the labels 1, 2 and 3.
    /// </summary>
    private void UpdateSelectionLines()
    {
        ClearSelectionLines();

        for (int i = 0; i < selectedUnitTargets.Count; i++)
        {
            var target = selectedUnitTargets[i];
            int order = i + 1;
            CreateUnitSelectionLine(target, order);
        }

        for (int i = 0; i < selectedCardTargets.Count; i++)
        {
            var target = selectedCardTargets[i];
            int order = selectedUnitTargets.Count + i + 1;
            CreateCardSelectionLine(target, order);
        }
    }

    private void CreateUnitSelectionLine(RuntimeBattleUnit target, int order)
    {
        var lineObj = Instantiate(PrefabRegistry.Instance.targetingLine, linesRect.transform);
        var lineRect = lineObj.GetComponent<RectTransform>();

        var orderText = lineObj.GetComponentInChildren<TMP_Text>();
        orderText.text = order.ToString();

        selectionLines.Add(lineObj);

        // A unit view gives a world point, which is converted to a screen point before
        // positioning.
        Vector3 targetScreenPos = RectTransformUtility.WorldToScreenPoint(null, target.view.GetSpriteCenter());
        PositionSelectionLine(lineRect, orderText.GetComponent<RectTransform>(), targetScreenPos);
    }

    private void CreateCardSelectionLine(CardView target, int order)
    {
        var lineObj = Instantiate(PrefabRegistry.Instance.targetingLine, linesRect.transform);
        var lineRect = lineObj.GetComponent<RectTransform>();

        var orderText = lineObj.GetComponentInChildren<TMP_Text>();
        orderText.text = order.ToString();

        selectionLines.Add(lineObj);

        // Cards pass their transform position straight through as the screen point, as the overlay
        // canvas allows.
        PositionSelectionLine(lineRect, orderText.GetComponent<RectTransform>(), target.transform.position);
    }
    
    /// <summary>
    /// Uses the same start, length and angle maths as UpdateCurrentTargetLine, but with a fixed end
    /// point.
    /// </summary>
    private void PositionSelectionLine(RectTransform lineRect, RectTransform textRect, Vector3 targetScreenPos)
    {
        var canvasRect = linesRect;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            canvasRect, sourceCard.transform.position, null, out Vector2 startLocal);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            canvasRect, targetScreenPos, null, out Vector2 endLocal);

        Vector2 direction = endLocal - startLocal;
        float distance = direction.magnitude;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        lineRect.anchoredPosition = startLocal;
        lineRect.sizeDelta = new Vector2(distance, lineRect.sizeDelta.y);
        lineRect.rotation = Quaternion.Euler(0, 0, angle);

        // Resetting the label's rotation keeps the order number upright while the line rotates.
        textRect.rotation = Quaternion.identity;
    }

    private void ClearSelectionLines()
    {
        foreach (var line in selectionLines)
        {
            Destroy(line);
        }
        selectionLines.Clear();
    }
}
