/*
 * Shows a choice for a card with a choose action. The played card is parked, shrunk and dimmed,
 * and one copy of it per branch is spawned with that branch's description, greyed when the branch
 * cannot be played. A click on a branch card goes through OnBranchSelected, which records the
 * index on the action, tears the panel down with Hide and only then runs the stored callback.
 * While active, a right click, or a left click not over a UI object, cancels targeting through the
 * player turn manager. IsActive holds exactly while spawned branch cards are kept.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ChoicesPlace : MonoBehaviour {
    [HideInInspector] public BattleManager battleManager;
    public RectTransform originalCardPlace;
    public RectTransform choiceContainer;

    private readonly List<CardView> choiceCards = new List<CardView>();
    private ChooseAction currentAction;
    private Action<int> onSelected;
    private CardView originalCard;

    public bool IsActive => choiceCards.Count > 0;

    public void Show(CardView card, ChooseAction action, Action<int> onBranchSelected) {
        currentAction = action;
        onSelected = onBranchSelected;
        originalCard = card;

        card.transform.SetParent(originalCardPlace);
        card.SetPosition(Vector3.zero, Quaternion.identity, true);
        card.transform.DOScale(0.9f, SharedConfig.Instance.Animation.CardMoveDuration).SetEase(Ease.OutCubic);
        var cg = card.GetComponent<CanvasGroup>();
        // The CanvasGroup is added on demand so the card can be dimmed; Hide restores its alpha to
        // 1.
        if (cg == null) cg = card.gameObject.AddComponent<CanvasGroup>();
        cg.alpha = 0.5f;

        gameObject.SetActive(true);
        SpawnChoiceCards(card, action);
        AnimationConfig config = SharedConfig.Instance.Animation;
        float totalDuration = config.CardMoveDuration;
        float fadeInDuration = config.TooltipFadeInDuration;
        float stagger = config.CardMoveStaggerDelay;
        // Each branch card starts invisible and fades in after the parent card's move duration
        // plus i times the stagger: with a stagger of 0.1 the third card (i = 2) waits the move
        // duration + 0.2. SetLink ends the tween if the card object is destroyed first.
        for (int i = 0; i < choiceCards.Count; i++) {
            var choiceCg = choiceCards[i].GetComponent<CanvasGroup>();
            if (choiceCg == null) choiceCg = choiceCards[i].gameObject.AddComponent<CanvasGroup>();
            choiceCg.alpha = 0f;
            choiceCg.DOFade(1f, fadeInDuration).SetDelay(totalDuration + i * stagger).SetLink(choiceCards[i].gameObject);
        }
    }

    private void SpawnChoiceCards(CardView card, ChooseAction action) {
        BattleCardManager cardManager = battleManager.cardManager;
        for (int i = 0; i < action.branches.Count; i++) {
            ChoiceBranch branch = action.branches[i];
            // Each branch card is a new view of the same runtime card placed in the choice
            // container, differing only in its description override.
            CardView instance = card.runtimeCard.CreateView(choiceContainer);
            instance.descriptionOverride = branch.description;
            instance.caster = card.caster;
            instance.MarkDirty();

            // Playability is judged per branch against the original card, not the copy.
            bool playable = branch.CanPlay(cardManager, card);
            if (!playable) {
                instance.effectController.SetGreyscale(SharedConfig.Instance.UIEffects.CardGreyscale);
            }

            var handler = instance.gameObject.AddComponent<ChoiceCardHandler>();
            handler.choicesPlace = this;
            handler.cardView = instance;
            handler.branchIndex = i;
            handler.isPlayable = playable;

            choiceCards.Add(instance);
        }
    }

    private void Update() {
        if (Input.GetMouseButtonDown(1)) {
            battleManager.playerTurnManager.CancelTargeting();
            return;
        }
        if (Input.GetMouseButtonDown(0)) {
            EventSystem es = EventSystem.current;
            // Clicking empty space backs out of the choice; with no event system a left click does
            // nothing.
            if (es != null && !es.IsPointerOverGameObject())
                battleManager.playerTurnManager.CancelTargeting();
        }
    }

    public void OnBranchSelected(int branchIndex) {
        currentAction.selectedBranch = branchIndex;
        // The callback is copied before Hide clears onSelected, so it still runs once the panel is
        // gone.
        var callback = onSelected;
        Hide();
        callback?.Invoke(branchIndex);
    }

    public void Hide() {
        if (originalCard != null) {
            // The scale tween started in Show is killed before scale is forced to 1; otherwise the
            // tween would keep overwriting it.
            DOTween.Kill(originalCard.transform);
            originalCard.transform.localScale = Vector3.one;
            var cg = originalCard.GetComponent<CanvasGroup>();
            if (cg != null) cg.alpha = 1f;
            // The card goes under the targeting object's transform, not back to its former parent.
            originalCard.transform.SetParent(battleManager.targeting.transform);
        }

        foreach (var cv in choiceCards) {
            if (cv != null) {
                // Kills the fade tween targeting this CanvasGroup before the object is destroyed.
                DOTween.Kill(cv.GetComponent<CanvasGroup>());
                Destroy(cv.gameObject);
            }
        }
        choiceCards.Clear();
        currentAction = null;
        onSelected = null;
        originalCard = null;
        gameObject.SetActive(false);
    }

}
