using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles all card-related animations: movement, flash cards, dissolve effects, restart.
/// Owned by AnimationManager.
/// </summary>
public class CardAnimator : MonoBehaviour
{
    private AnimationManager animationManager;
    private BattleManager battleManager => animationManager.battleManager;
    private RectTransform animationLayer => animationManager.animationLayer;
    private BattleCardManager cardManager => battleManager.cardManager;
    private HandView handLayout => cardManager.handLayout;
    private AnimationConfig config => animationManager.Config;

    // Track active flash (appear) sequences so they can be fast-forwarded
    private readonly List<Sequence> activeFlashSequences = new();

    public void Initialize(AnimationManager manager)
    {
        animationManager = manager;
    }

    /// <summary>
    /// Fast-forwards all active flash sequences to their end.
    /// </summary>
    public void FastForward()
    {
        // Each sequence is removed before Complete runs, because completing it fires OnKill, which
        // also removes it from this list; taking index 0 each time stays correct while the list
        // changes.
        while (activeFlashSequences.Count > 0)
        {
            var seq = activeFlashSequences[0];
            activeFlashSequences.RemoveAt(0);
            if (seq != null && seq.IsActive())
                seq.Complete();
        }
    }

    /// <summary>
    /// Kills all flash sequences immediately without running their completion.
    /// </summary>
    public void KillAll()
    {
        // Kill fires OnKill, which removes from activeFlashSequences, so the loop walks a copy to
        // avoid changing the list it iterates.
        var copy = new List<Sequence>(activeFlashSequences);
        activeFlashSequences.Clear();
        foreach (var seq in copy)
        {
            if (seq != null && seq.IsActive())
                seq.Kill(false);
        }
    }

    #region Shared Helpers

    /// <summary>
    /// Common setup + animation sequence for card movement.
    /// Sets up card at origin, animates move/scale/rotate, then restores to final parent on complete.
    /// </summary>
    private void AnimateCard(
        Sequence master, float delay,
        CardView card, Vector3 worldFrom, Vector3 worldTo,
        float startScale, float endScale,
        Transform finalParent,
        float startRotZ = 0f, float endRotZ = 0f,
        bool deactivateOnComplete = false,
        Action onCardComplete = null)
    {
        float duration = config.CardMoveDuration;

        // Setup: parent to animation layer at origin
        card.transform.SetParent(animationLayer, false);
        card.transform.position = worldFrom;
        card.transform.localScale = Vector3.one * startScale;
        card.transform.localRotation = Quaternion.Euler(0f, 0f, startRotZ);
        card.gameObject.SetActive(true);
        if (card.interactionHandler != null)
            card.interactionHandler.enabled = false;

        // Movement
        master.Insert(delay, card.transform.DOMove(worldTo, duration).SetEase(Ease.OutCubic));

        // Scale
        if (Mathf.Abs(startScale - endScale) > 0.001f)
            master.Insert(delay, card.transform.DOScale(endScale, duration).SetEase(Ease.OutCubic));

        // Rotation
        if (Mathf.Abs(startRotZ - endRotZ) > 0.01f)
            master.Insert(delay, card.transform.DOLocalRotate(new Vector3(0f, 0f, endRotZ), duration).SetEase(Ease.OutCubic));

        // Restore to final parent on complete (skip if card was restarted mid-animation)
        int gen = ++card.animGeneration;
        master.InsertCallback(delay + duration, () =>
        {
            // Each AnimateCard call bumps animGeneration, so a later animation on the same card
            // makes this older callback a no-op instead of snapping the card to a stale parent.
            if (card.animGeneration != gen) return; // superseded by a Restart
            card.transform.SetParent(finalParent, false);
            card.transform.localScale = Vector3.one;
            card.transform.localPosition = Vector3.zero;
            card.transform.localRotation = Quaternion.identity;
            if (deactivateOnComplete)
                card.gameObject.SetActive(false);
            if (card.interactionHandler != null)
                card.interactionHandler.enabled = true;
            onCardComplete?.Invoke();
        });
    }

    #endregion

    #region Movement Animations

    /// <summary>
    /// Animates cards from draw pile to hand.
    /// </summary>
    public void AnimateWish(List<CardView> cards, Transform drawPileTransform)
    {
        if (cards.Count == 0) return;

        animationManager.LockInput();

        float pileScale = config.CardPileScale;
        float stagger = config.CardMoveStaggerDelay;

        Vector3 fromPos = drawPileTransform.position;

        int oldHandCount = handLayout.cardManager.hand.Count();
        handLayout.RecalculateBasePositions(oldHandCount);

        // The caller has already added the drawn cards to the hand, so the new cards occupy its
        // last cards.Count slots; e.g. hand of 7 with 3 drawn gives indices 4, 5, 6.
        int firstNewIndex = oldHandCount - cards.Count;
        Sequence masterSequence = DOTween.Sequence();

        for (int i = 0; i < cards.Count; i++)
        {
            CardView card = cards[i];
            int idx = firstNewIndex + i;

            Vector3 localTarget = handLayout.basePositions[idx];
            Vector3 worldTo = handLayout.cardContainer.TransformPoint(localTarget);
            float targetRot = handLayout.baseRotations[idx];

            masterSequence.InsertCallback(i * stagger, () => AudioManager.Instance.PlayDrawSFX());

            AnimateCard(masterSequence, i * stagger,
                card, fromPos, worldTo, pileScale, 1f,
                handLayout.cardContainer,
                0f, targetRot,
                onCardComplete: () =>
                {
                    // The shared callback in AnimateCard has just re-enabled interaction and reset
                    // the pose; this keeps the card inert and at its fanned hand slot until the
                    // whole draw finishes.
                    if (card.interactionHandler != null) card.interactionHandler.enabled = false;
                    card.transform.localPosition = localTarget;
                    card.transform.localRotation = Quaternion.Euler(0f, 0f, targetRot);
                    card.gameObject.SetActive(true);
                });
        }

        masterSequence.OnComplete(() =>
        {
            // Runs only once every staggered card has landed, so the hand is laid out once, then
            // all new cards are re-enabled together and input is unlocked.
            handLayout.UpdateCardPositions(false);
            foreach (var card in cards)
            {
                if (card.interactionHandler != null) card.interactionHandler.enabled = true;
            }
            animationManager.UnlockInput();
        });
    }

    private CardPileType GetPileType(Transform pileTransform)
    {
        if (pileTransform == cardManager.discardPile.transform)
            return CardPileType.DiscardPile;
        if (pileTransform == cardManager.liquefyPile.transform)
            return CardPileType.LiquefyPile;
        if (pileTransform == cardManager.consumedPile.transform)
            return CardPileType.ConsumedCards;
        // Any transform that is not one of the three known piles counts as the draw pile.
        return CardPileType.DrawPile;
    }

    /// <summary>
    /// Inserts card-to-pile animations into a caller-provided sequence.
    /// </summary>
    private void InsertCardsToPile(Sequence master, List<ResolveCardInfo> cards, Transform pileTransform)
    {
        float stagger = config.CardMoveStaggerDelay;
        float pileScale = config.CardPileScale;

        Vector3 toPos = pileTransform.position;
        CardPileType pileType = GetPileType(pileTransform);

        for (int i = 0; i < cards.Count; i++)
        {
            var resolveCard = cards[i];
            // Only moves into the discard pile play a sound, one per card at its stagger time.
            if (pileType == CardPileType.DiscardPile)
                master.InsertCallback(i * stagger, () => AudioManager.Instance.PlayDiscardSFX());

            AnimateCard(master, i * stagger,
                resolveCard.card, resolveCard.sourceWorldPos, toPos, 1f, pileScale,
                pileTransform,
                deactivateOnComplete: true);
        }
    }

    /// <summary>
    /// Animates cards from play space to a pile with staggered timing.
    /// </summary>
    /// <param name="lockInput">If false, input is not locked/unlocked (for use by AnimationSequence which manages input separately).</param>
    /// <param name="onComplete">Called after animation completes and cards are deactivated.</param>
    public void AnimateCardsToPile(List<ResolveCardInfo> cards, Transform pileTransform, bool lockInput = true, Action onComplete = null)
    {
        // Empty input still invokes onComplete so callers that chain on it are not left waiting,
        // and input is never locked.
        if (cards.Count == 0) { onComplete?.Invoke(); return; }
        if (lockInput) animationManager.LockInput();

        Sequence master = DOTween.Sequence();
        InsertCardsToPile(master, cards, pileTransform);

        master.OnComplete(() =>
        {
            if (lockInput) animationManager.UnlockInput();
            onComplete?.Invoke();
        });
    }

    #endregion

    #region Dissolve Animations

    /// <summary>
    /// Animates card appearing: dissolve from 1 to 0 with orange edge glow.
    /// </summary>
    public void AnimateAppearCard(CardView card)
    {
        var fx = SharedConfig.Instance.UIEffects;
        float dur = config.CardDissolveDuration;

        var effectController = card.effectController;
        // The card starts fully dissolved so it does not show at full opacity for one frame before
        // the tween runs.
        effectController.SetDissolveAmount(1f);
        effectController.BeginDissolve(fx.AppearEdgeColor, fx.DissolveEdgeWidth);

        // Appear sequence — dissolve from 1 to 0
        DOTween.To(() => effectController.DissolveAmount,
                     v => effectController.SetDissolveAmount(v), 0f, dur)
            .SetEase(Ease.OutQuad);
    }

    /// <summary>
    /// Animates card destruction: remove from hand, dissolve with red edge glow.
    /// </summary>
    public void AnimateDestroyCard(CardView card)
    {
        var fx = SharedConfig.Instance.UIEffects;
        float dur = config.CardDissolveDuration;

        // Reparent to animation layer so it persists outside the hand
        card.transform.SetParent(animationLayer, true);

        // Disable interaction
        if (card.interactionHandler != null)
            card.interactionHandler.enabled = false;

        var effectController = card.effectController;
        effectController.BeginDissolve(fx.DissolveEdgeColor, fx.DissolveEdgeWidth);

        // Destroy sequence — dissolve from 0 to 1
        DOTween.To(() => effectController.DissolveAmount,
                     v => effectController.SetDissolveAmount(v), 1f, dur)
            .SetEase(Ease.InQuad)
            .OnComplete(() =>
            {
                // The card is destroyed rather than returned to a pile, so callers must not keep
                // using this CardView.
                UnityEngine.Object.Destroy(card.gameObject);
            });
    }

    /// <summary>
    /// Animates card consumption: dissolve with red edge glow, then set to consumed pile.
    /// </summary>
    public void AnimateConsumeCard(CardView card, Transform consumedPile)
    {
        var fx = SharedConfig.Instance.UIEffects;
        float dur = config.CardDissolveDuration;

        // Reparent to animation layer
        card.transform.SetParent(animationLayer, true);

        // Disable interaction
        if (card.interactionHandler != null)
            card.interactionHandler.enabled = false;

        var effectController = card.effectController;
        effectController.BeginDissolve(fx.DissolveEdgeColor, fx.DissolveEdgeWidth);

        DOTween.To(() => effectController.DissolveAmount,
                     v => effectController.SetDissolveAmount(v), 1f, dur)
            .SetEase(Ease.InQuad)
            .OnComplete(() =>
            {
                // Reparent to consumed pile
                effectController.SetDissolveAmount(0f);
                card.gameObject.SetActive(false);
                card.transform.SetParent(consumedPile, false);
                card.transform.localPosition = Vector3.zero;
                card.transform.localScale = Vector3.one;
            });
    }

    #endregion

    #region Flash Cards

    /// <summary>
    /// Animates a card flashing: appears at draw pile, moves to center, flashes white, then goes to destination.
    /// </summary>
    public void AnimateFlashCard(CardView card,
        Transform drawPileTransform, Transform playSpace, Transform destinationPile,
        Action onMidpoint, bool isConsumed = false)
    {
        // In headless mode no visuals run: the midpoint effect fires at once and the card object
        // is destroyed, so it never reaches destinationPile.
        if (AnimationManager.Headless)
        {
            onMidpoint?.Invoke();
            UnityEngine.Object.Destroy(card.gameObject);
            return;
        }

        float pileScale = config.CardPileScale;
        float moveDuration = config.CardMoveDuration;
        float whiteDuration = config.FlashCardWhiteDuration;

        Vector3 fromPos = drawPileTransform.position;
        Vector3 midPos = playSpace.position;
        Vector3 destPos = destinationPile.position;

        // QueueAnimation is given done, which OnKill calls once the sequence ends, whether it
        // completes or is killed.
        card.QueueAnimation(done =>
        {
            // Set up card at draw pile position on animation layer
            card.gameObject.SetActive(true);
            card.transform.SetParent(animationLayer, false);
            card.transform.position = fromPos;
            card.transform.localScale = Vector3.one * pileScale;
            card.transform.localRotation = Quaternion.identity;
            if (card.interactionHandler != null)
                card.interactionHandler.enabled = false;

            // Input stays locked only through the move and white flash; it is unlocked in the
            // midpoint callback, before the card travels to its pile.
            animationManager.LockInput();

            // Create a white overlay on the card
            GameObject overlayObj = new GameObject("FlashOverlay", typeof(RectTransform), typeof(Image));
            RectTransform overlayRT = overlayObj.GetComponent<RectTransform>();
            overlayRT.SetParent(card.transform, false);
            overlayRT.anchorMin = Vector2.zero;
            overlayRT.anchorMax = Vector2.one;
            overlayRT.offsetMin = Vector2.zero;
            overlayRT.offsetMax = Vector2.zero;
            Image overlayImage = overlayObj.GetComponent<Image>();
            overlayImage.color = new Color(1f, 1f, 1f, 0f);
            overlayImage.raycastTarget = false;

            // Master sequence for the flash animation
            // Linked to the card so it is killed with it
            Sequence seq = DOTween.Sequence().SetLink(card.gameObject);
            activeFlashSequences.Add(seq);
            bool midpointReached = false;
            seq.Append(card.transform.DOMove(midPos, moveDuration).SetEase(Ease.OutCubic));
            seq.Join(card.transform.DOScale(1f, moveDuration).SetEase(Ease.OutCubic));
            seq.Append(overlayImage.DOFade(0.8f, whiteDuration * 0.5f));
            seq.Append(overlayImage.DOFade(0f, whiteDuration * 0.5f));
            seq.AppendCallback(() =>
            {
                midpointReached = true;
                UnityEngine.Object.Destroy(overlayObj);
                animationManager.UnlockInput();
                // onMidpoint runs after the flash and before the card leaves the center, so
                // gameplay effects line up with the flash.
                onMidpoint?.Invoke();
            });

            if (isConsumed)
            {
                // Consumed card: dissolve with red edge glow, then parent to consumed pile
                var fx = SharedConfig.Instance.UIEffects;
                var effectController = card.effectController;
                effectController.BeginDissolve(fx.DissolveEdgeColor, fx.DissolveEdgeWidth);

                seq.Append(
                    DOTween.To(() => effectController.DissolveAmount,
                                v => effectController.SetDissolveAmount(v),
                                1f, config.CardDissolveDuration)
                    .SetEase(Ease.InQuad));
            }
            else
            {
                // Normal card: move to destination pile
                seq.Append(card.transform.DOMove(destPos, moveDuration).SetEase(Ease.OutCubic));
                seq.Join(card.transform.DOScale(pileScale, moveDuration).SetEase(Ease.OutCubic));
            }

            seq.OnComplete(() =>
            {
                if (isConsumed)
                    card.effectController.SetDissolveAmount(0f);
                card.gameObject.SetActive(false);
                card.transform.SetParent(destinationPile, false);
                card.transform.localPosition = Vector3.zero;
                card.transform.localScale = Vector3.one;
            });

            // Track in activeFlashSequences for FF/KillAll; a kill before the midpoint still
            // releases the overlay and the input lock.
            seq.OnKill(() =>
            {
                activeFlashSequences.Remove(seq);
                if (!midpointReached)
                {
                    UnityEngine.Object.Destroy(overlayObj);
                    animationManager.UnlockInput();
                }
                done();
            });
        });
    }

    /// <summary>
    /// Animates a Choose card flashing with branch preview: appears at draw pile, moves to center,
    /// fades to dim, shows all branch descriptions side-by-side with selected branch glowing,
    /// then moves to destination pile.
    /// </summary>
    public void AnimateFlashChoiceCard(CardView card,
        Transform drawPileTransform, Transform playSpace, Transform destinationPile,
        ChooseAction chooseAction, int selectedBranch,
        Action onMidpoint, bool isConsumed = false)
    {
        if (AnimationManager.Headless)
        {
            onMidpoint?.Invoke();
            UnityEngine.Object.Destroy(card.gameObject);
            return;
        }

        float pileScale = config.CardPileScale;
        float moveDuration = config.CardMoveDuration;
        float fadeDuration = config.TooltipFadeInDuration;
        float stagger = config.CardMoveStaggerDelay;
        float whiteDuration = config.FlashCardWhiteDuration;

        Vector3 fromPos = drawPileTransform.position;
        Vector3 midPos = playSpace.position;
        Vector3 destPos = destinationPile.position;

        card.QueueAnimation(done =>
        {
            // Set up card at draw pile position on animation layer
            card.gameObject.SetActive(true);
            card.transform.SetParent(animationLayer, false);
            card.transform.position = fromPos;
            card.transform.localScale = Vector3.one * pileScale;
            card.transform.localRotation = Quaternion.identity;
            if (card.interactionHandler != null)
                card.interactionHandler.enabled = false;

            animationManager.LockInput();

            // Get/create CanvasGroup on card for dimming (don't destroy on completion — card is reused)
            CanvasGroup cardCG = card.GetComponent<CanvasGroup>();
            if (cardCG == null)
                cardCG = card.gameObject.AddComponent<CanvasGroup>();

            // Create dim background (behind cards)
            GameObject bg = new GameObject("ChoiceFlashBG", typeof(RectTransform), typeof(Image));
            RectTransform bgRT = bg.GetComponent<RectTransform>();
            bgRT.SetParent(animationLayer, false);
            bgRT.anchorMin = Vector2.zero;
            bgRT.anchorMax = Vector2.one;
            bgRT.offsetMin = Vector2.zero;
            bgRT.offsetMax = Vector2.zero;
            // First sibling puts the dim background behind every card already on the animation
            // layer.
            bgRT.SetAsFirstSibling();
            Image bgImg = bg.GetComponent<Image>();
            bgImg.color = new Color(0f, 0f, 0f, 0f);
            bgImg.raycastTarget = false;

            // Create choice branch preview card views
            var branches = chooseAction.branches;
            var choiceViews = new List<CardView>();
            float branchSpacing = 200f;
            // Branches are centered around the play space; e.g. 3 branches at 200 spacing give x
            // offsets -200, 0 and 200.
            float startX = -((branches.Count - 1) * branchSpacing) * 0.5f;
            Vector3 localMidPos = animationLayer.InverseTransformPoint(midPos);

            for (int i = 0; i < branches.Count; i++)
            {
                CardView branchView = card.runtimeCard.CreateView(animationLayer);
                branchView.descriptionOverride = branches[i].description;
                branchView.caster = card.caster;
                branchView.MarkDirty();
                branchView.transform.localPosition = localMidPos + new Vector3(startX + i * branchSpacing, -250f, 0f);
                branchView.transform.localScale = Vector3.one;
                branchView.transform.localRotation = Quaternion.identity;

                CanvasGroup branchCG = branchView.GetComponent<CanvasGroup>();
                if (branchCG == null)
                    branchCG = branchView.gameObject.AddComponent<CanvasGroup>();
                branchCG.alpha = 0f;

                choiceViews.Add(branchView);
            }

            // Create a flash overlay on the selected branch view
            CardView choiceCard = choiceViews[selectedBranch];
            GameObject flashOverlay = new GameObject("FlashOverlay", typeof(RectTransform), typeof(Image));
            RectTransform flashRT = flashOverlay.GetComponent<RectTransform>();
            flashRT.SetParent(choiceCard.transform, false);
            flashRT.anchorMin = Vector2.zero;
            flashRT.anchorMax = Vector2.one;
            flashRT.offsetMin = Vector2.zero;
            flashRT.offsetMax = Vector2.zero;
            Image flashImage = flashOverlay.GetComponent<Image>();
            flashImage.color = new Color(1f, 1f, 1f, 0f);
            flashImage.raycastTarget = false;

            // === Phase 1: Card moves to center ===
            Sequence seq = DOTween.Sequence().SetLink(card.gameObject);
            activeFlashSequences.Add(seq);
            bool midpointReached = false;
            seq.Append(card.transform.DOMove(midPos, moveDuration).SetEase(Ease.OutCubic));
            seq.Join(card.transform.DOScale(0.9f, moveDuration).SetEase(Ease.OutCubic));
            seq.AppendCallback(() =>
            {
                // Dim card's own visuals via its CanvasGroup
                cardCG.alpha = 0.5f;
                // Fade background in simultaneously
                bgImg.DOFade(0.5f, fadeDuration).SetLink(bg);
            });

            // === Phase 2: Branch cards fade in with stagger ===
            float cardsCenterTime = seq.Duration(true);
            for (int i = 0; i < choiceViews.Count; i++)
            {
                CanvasGroup branchCG = choiceViews[i].GetComponent<CanvasGroup>();
                seq.Insert(cardsCenterTime + i * stagger, branchCG.DOFade(1f, fadeDuration));
            }

            // === Phase 3: Glow selected branch ===
            float allAppearedTime = cardsCenterTime + (choiceViews.Count - 1) * stagger + fadeDuration;
            // Inserted fades do not extend appended tweens' start time, so an explicit interval
            // makes the glow wait until every branch is visible.
            if (allAppearedTime > seq.Duration(true))
                seq.AppendInterval(allAppearedTime - seq.Duration(true));

            seq.Append(flashImage.DOFade(0.8f, whiteDuration * 0.5f));
            seq.Append(flashImage.DOFade(0f, whiteDuration * 0.5f));
            seq.AppendCallback(() =>
            {
                midpointReached = true;
                UnityEngine.Object.Destroy(flashOverlay);
                UnityEngine.Object.Destroy(bg);
                foreach (CardView branchView in choiceViews)
                    UnityEngine.Object.Destroy(branchView.gameObject);
                cardCG.alpha = 1f;
                // Scale goes back from the 0.9 preview size before the move to the pile scales it
                // down again.
                card.transform.localScale = Vector3.one;
                animationManager.UnlockInput();
                onMidpoint?.Invoke();
            });

            if (isConsumed)
            {
                // Consumed card: dissolve with red edge glow, then parent to consumed pile
                var fx = SharedConfig.Instance.UIEffects;
                var effectController = card.effectController;
                effectController.BeginDissolve(fx.DissolveEdgeColor, fx.DissolveEdgeWidth);

                seq.Append(
                    DOTween.To(() => effectController.DissolveAmount,
                                v => effectController.SetDissolveAmount(v),
                                1f, config.CardDissolveDuration)
                    .SetEase(Ease.InQuad));
            }
            else
            {
                // Normal card: move to destination pile
                seq.Append(card.transform.DOMove(destPos, moveDuration).SetEase(Ease.OutCubic));
                seq.Join(card.transform.DOScale(pileScale, moveDuration).SetEase(Ease.OutCubic));
            }

            seq.OnComplete(() =>
            {
                if (isConsumed)
                    card.effectController.SetDissolveAmount(0f);
                card.gameObject.SetActive(false);
                card.transform.SetParent(destinationPile, false);
                card.transform.localPosition = Vector3.zero;
                card.transform.localScale = Vector3.one;
            });

            // A kill before the midpoint still removes the preview and releases the input lock.
            seq.OnKill(() =>
            {
                activeFlashSequences.Remove(seq);
                if (!midpointReached)
                {
                    UnityEngine.Object.Destroy(bg);
                    foreach (CardView branchView in choiceViews)
                        UnityEngine.Object.Destroy(branchView.gameObject);
                    animationManager.UnlockInput();
                }
                done();
            });
        });
    }

    #endregion

    #region Other Animations

    /// <summary>
    /// Animates a flock of card backs flying from discard to draw pile (restart).
    /// </summary>
    public void AnimateRestart(int cardCount, Transform discardPileTransform, Transform drawPileTransform)
    {
        // The flourish is capped at RestartMaxVisualCards, and nothing plays (or locks input) when
        // there is no card to show.
        int visualCount = Mathf.Min(cardCount, config.RestartMaxVisualCards);
        if (visualCount == 0) return;

        animationManager.LockInput();

        float stagger = config.CardMoveStaggerDelay;
        float pileScale = config.CardPileScale;
        float moveDuration = config.CardMoveDuration;

        Vector3 fromPos = discardPileTransform.position;
        Vector3 toPos = drawPileTransform.position;

        Sequence seq = DOTween.Sequence();
        for (int i = 0; i < visualCount; i++)
        {
            GameObject cardObj = new GameObject("RestartCard", typeof(RectTransform), typeof(Image));
            RectTransform rt = cardObj.GetComponent<RectTransform>();
            rt.SetParent(animationLayer, false);
            rt.position = fromPos;
            rt.localScale = Vector3.one * pileScale;
            rt.sizeDelta = new Vector2(80f, 120f);

            Image img = cardObj.GetComponent<Image>();
            img.sprite = PrefabRegistry.Instance.cardBackSprite;
            img.color = Color.white;

            seq.Insert(i * stagger, rt.DOMove(toPos, moveDuration).SetEase(Ease.OutCubic));
            // Each placeholder back is destroyed as soon as it lands instead of waiting for the
            // whole flock.
            seq.InsertCallback(i * stagger + moveDuration, () => UnityEngine.Object.Destroy(cardObj));
        }

        seq.OnComplete(() => animationManager.UnlockInput());
    }

    #endregion
}
