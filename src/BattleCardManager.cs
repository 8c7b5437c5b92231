/*
 * Manages the player's cards during a battle: the draw, discard, liquefy and consumed piles, the
 * hand, and the one card in play. Cards enter through the spawn methods and move from the draw
 * pile to the hand through DrawCards. They leave the hand through PlayCard followed by
 * FinishPlayCard or UnplayCard, or through DiscardCard and DestroyCardView. When the draw pile
 * runs dry, DrawCards, WishCards and FlashLoop refill it from the discard pile through
 * RestartDrawPile. Hand membership is keyed by a nonce stored in each card's handNonce, which is
 * set to -1 when a card is played or discarded out of the hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A named closed type over AssocList&lt;CardView&gt; with no added members, used for the hand.
/// </summary>
public class CardViewAssocList : AssocList<CardView>
{

}

public class BattleCardManager : MonoBehaviour
{
    public BattleUnitManager unitManager => battleManager.unitManager;
    public PlayerTurnManager playerTurnManager => battleManager.playerTurnManager;
    public Targeting targeting => battleManager.targeting;

    [HideInInspector] public BattleManager battleManager;
    public HandView handLayout;
    public CardPile drawPile;
    public CardPile liquefyPile;
    public CardPile discardPile;
    public CardPile consumedPile;
    public CardView cardInPlay;

    /// <summary>
    /// Add returns a nonce that later Remove and Restore calls use to find a card, so list
    /// positions are never used as identifiers.
    /// </summary>
    public CardViewAssocList hand = new ();
    /// <summary>
    /// Defaults to paying blood prices with the player's blood; as a public field it can be
    /// replaced by another IBloodPricePayer.
    /// </summary>
    public IBloodPricePayer bloodPricePayer = new BloodPricePayerBlood();
    public Stack<Card> resolvingCardStack = new();

    /// <summary>
    /// Injected through UnitTriggers.Inject in WishCards, just before the run-wide wishing trigger
    /// fires.
    /// </summary>
    [HideInInspector] public AssocList<Action<WishingCardsTriggerArgs>> WishingCardsTrigger;
    /// <summary>
    /// Injected in RestartDrawPile, just before the run-wide restarting trigger fires.
    /// </summary>
    [HideInInspector] public AssocList<Action<RestartingDrawTriggerArgs>> RestartingDrawTrigger;

    void Awake()
    {
        // Awake gives the hand layout its back-reference to this manager before any Start method
        // runs.
        handLayout.cardManager = this;
    }

    #region Destructors

    /// <summary>
    /// Covers the draw, liquefy and discard piles, the hand and the card in play, but not the
    /// consumed pile; the card in play is appended only when it is set.
    /// </summary>
    public IEnumerable<CardView> EnumerateAllCards()
        => drawPile.cards
            .Concat(liquefyPile.cards)
            .Concat(discardPile.cards)
            .Concat(hand)
            .Concat(cardInPlay is null ? Array.Empty<CardView>() : new[] { cardInPlay });

    #endregion

    //- Spawning
    public CardView SpawnCardView(RuntimeCard runtimeCard, CardPileType pile)
    {
        // Wraps an existing runtime card in a new view parented here, assigns the player as caster
        // and files it in the requested pile; a pile type the switch does not list leaves the card
        // parented here but in no pile.
        ErrorContext.Log($"SpawnCardView: {runtimeCard.template.guid} -> {pile}");
        var card = runtimeCard.CreateView(transform);

        card.caster = unitManager.player;
        card.gameObject.SetActive(false); // Make sure all we can see of the card is the cardback

        switch (pile) {
            case CardPileType.DrawPile:
                drawPile.Add(card);
                break;
            case CardPileType.Hand:
                AddCardToHand(card);
                break;
            case CardPileType.DiscardPile:
                discardPile.Add(card);
                break;
            case CardPileType.LiquefyPile:
                liquefyPile.Add(card);
                break;
            case CardPileType.ConsumedCards:
                consumedPile.Add(card);
                break;
        }

        return card;
    }

    /// <summary>
    /// Builds a new runtime card from a template. It always gets the created-card modifier, gets
    /// the moment modifier when addMoment is set, and gets the liquefy-for-turn modifier if it is
    /// an attack while the player's liquefyAttacks flag is on.
    /// </summary>
    public CardView SpawnCreatedCard(Card config, CardPileType pile, bool onTop = false, bool addMoment = false)
    {
        ErrorContext.Log($"SpawnCreatedCard: {config.guid} -> {pile}");
        var runtimeCard = new RuntimeCard(config, true);
        runtimeCard.AddModifier(AssetRegistry.Instance.createdCardModifier);
        if (addMoment)
            runtimeCard.AddModifier(AssetRegistry.Instance.momentCardModifier);

        if (unitManager.player.liquefyAttacks && config.Type.Matches(CardType.Attack))
            runtimeCard.AddModifier(AssetRegistry.Instance.liquefyForTurnModifier);

        var card = runtimeCard.CreateView(transform);
        card.caster = unitManager.player;
        card.gameObject.SetActive(false);

        // GetPile has no Hand case, so Hand must be handled here; passed to GetPile it would
        // return the discard pile. Other piles take the card through Add when onTop is set, else
        // at a random position from the battle RNG.
        if (pile == CardPileType.Hand)
        {
            AddCardToHand(card);
            battleManager.animationManager.cardAnimator.AnimateAppearCard(card);
        }
        else if (onTop)
            GetPile(pile).Add(card);
        else
            GetPile(pile).InsertAtRandom(card, RNGManager.Instance.Battle);

        return card;
    }

    /// <summary>
    /// Creates a fresh card from the source's template, then re-applies each source modifier once
    /// per stack; for example, 2 stacks lead to two AddModifier calls.
    /// </summary>
    public CardView SpawnCardCopy(RuntimeCard source, CardPileType pile, bool addMoment = false)
    {
        ErrorContext.Log($"SpawnCardCopy: {source.template.guid} -> {pile}");
        var card = SpawnCreatedCard(source.template, pile, addMoment: addMoment);
        var assets = AssetRegistry.Instance;
        foreach (var mod in source.modifiers)
        {
            // Created and moment are skipped because SpawnCreatedCard has already added created
            // and, with addMoment, moment; copying them as well would stack them twice.
            if (mod.template == assets.createdCardModifier ||
                mod.template == assets.momentCardModifier)
                continue;
            for (int i = 0; i < mod.stacks; i++)
                card.runtimeCard.AddModifier(mod.template);
        }
        return card;
    }

    /// <summary>
    /// The spawn methods do not call this; callers such as WishCards fire it themselves once the
    /// card is fully set up.
    /// </summary>
    public void FireCardCreatedTrigger(CardView cardView) =>
        battleManager.runData.triggers.Fire(new CardCreatedTriggerArgs(cardView));

    public void AddCardToHand(CardView card, bool skipVisuals = false)
    {
        // Assign it a nonce so that we can give it an ID even if we change it's position in the list
        int nonce = hand.Add(card);
        card.handNonce = nonce;

        // With skipVisuals the card stays inactive, is not reparented into the hand container, and
        // its handler is disabled; DrawCards passes true and then hands the drawn cards to
        // AnimateWish.
        if (!skipVisuals)
        {
            card.transform.SetParent(handLayout.cardContainer);
            handLayout.UpdateCardPositions();
            card.gameObject.SetActive(true);
        }

        // Every time a card enters the hand, its interaction handler is given all the
        // collaborators it uses, from this manager down to targeting.
        var interactionHandler = card.SetInteractionHandler<HandCardInteractionHandler>();
        interactionHandler.cardView = card;
        interactionHandler.handView = handLayout;
        interactionHandler.cardManager = this;
        interactionHandler.playerTurnManager = playerTurnManager;
        interactionHandler.targeting = targeting;
        if (skipVisuals)
            interactionHandler.enabled = false;
        MarkAllCardsDirty();
    }
    //- Pile manipulation

    public void RestartDrawPile()
    {
        // The triggers fire before any card moves. cardsShuffled is read before Clear because the
        // animation needs it; 7 cards in discard and 0 in draw leave 7 shuffled cards in draw and
        // an empty discard.
        UnitTriggers.Inject(RestartingDrawTrigger, new RestartingDrawTriggerArgs());
        battleManager.runData.triggers.Fire(new RestartingDrawTriggerArgs());
        int cardsShuffled = discardPile.cards.Count;
        drawPile.AddRange(discardPile.cards);
        discardPile.Clear();
        drawPile.Shuffle(RNGManager.Instance.Battle);
        AudioManager.Instance.PlayShuffleSFX();

        battleManager.animationManager.cardAnimator.AnimateRestart(cardsShuffled, discardPile.transform, drawPile.transform);
    }

    /// <summary>
    /// Draws up to count cards one by one, refilling whenever the draw pile is empty. It stops
    /// early when both piles are empty, or, with a filter, when no draw-pile card matches. Example:
    /// count 3 with 1 card in draw and 1 in discard draws one, restarts, draws the second, then
    /// finds both piles empty and stops at 2.
    /// </summary>
    public void DrawCards(int count, Func<Card, bool> filter = null)
    {
        var drawnCards = new List<CardView>();
        for (int i = 0; i < count; i++)
        {
            if (drawPile.cards.Count == 0)
            {
                RestartDrawPile();
                if (drawPile.cards.Count == 0)
                    break;
            }

            CardView cardView;
            if (filter != null)
            {
                cardView = drawPile.PopFirstMatching(filter);
                if (cardView == null)
                    break;
            }
            else
                cardView = drawPile.Pop();

            AddCardToHand(cardView, skipVisuals: true);
            drawnCards.Add(cardView);
        }
        // The log, the animation and the draws trigger happen once for the whole batch, and only
        // when at least one card was drawn.
        if (drawnCards.Count > 0)
        {
            CombatLog.Instance.LogDraw(drawnCards.Count);
            battleManager.animationManager.cardAnimator.AnimateWish(drawnCards, drawPile.transform);
            battleManager.runData.triggers.Fire(new DrawsTriggerArgs { count = drawnCards.Count });
        }
    }

    //- Wish

    public void WishCards(int count)
    {
        // Picks one card at a random index with the battle RNG, and every copy comes from that
        // same card, which stays in the draw pile. Each copy is a moment card and also gets the
        // wish modifier on top of the source's modifiers.
        if (drawPile.cards.Count == 0)
        {
            RestartDrawPile();
            if (drawPile.cards.Count == 0)
                return;
        }

        var randomPos = RNGManager.Instance.Battle.Next(0, drawPile.cards.Count);
        var sourceCard = drawPile.cards[randomPos].runtimeCard;
        for (int i = 0; i < count; i++)
        {
            var card = SpawnCardCopy(sourceCard, CardPileType.Hand, addMoment: true);
            card.runtimeCard.AddModifier(AssetRegistry.Instance.wishCardModifier);
            FireCardCreatedTrigger(card);
        }
        // The wishing triggers fire once per call, after all copies exist, even when count is 0;
        // only an empty draw and discard pile skips them.
        UnitTriggers.Inject(WishingCardsTrigger, new WishingCardsTriggerArgs());
        battleManager.runData.triggers.Fire(new WishingCardsTriggerArgs());
    }

    //- Flash

    public void FlashCards(int count) => FlashLoop(count, 0);

    /// <summary>
    /// Plays cards popped from the draw pile without player input, one at a time: the next flash
    /// starts only inside the previous card's onComplete, after that card has resolved. index
    /// counts the flashes already done, and the chain ends at total or when both piles are empty.
    /// </summary>
    void FlashLoop(int total, int index)
    {
        if (index >= total) return;

        if (drawPile.cards.Count == 0)
        {
            RestartDrawPile();
            if (drawPile.cards.Count == 0) return;
        }

        var cardView = drawPile.Pop();
        // Player-chosen targets are turned into random ones, and the destination pile is fixed
        // before the animation starts.
        var flashSlots = BuildFlashTargetingSlots(cardView.runtimeCard.EffectiveTemplate.targetingSlots);
        var destination = playerTurnManager.GetCardDestination(cardView.runtimeCard);
        var destTransform = GetPile(destination).transform;

        int nextIndex = index + 1;
        var cardAnimator = battleManager.animationManager.cardAnimator;

        Action onComplete = () =>
        {
            CombatLog.Instance.LogFlash(cardView.runtimeCard.EffectiveTemplate.Name);
            // A flash is not played from hand; the blood price is only paid in Cast().
            playerTurnManager.ResolvePlayedCard(cardView, flashSlots, fromHand: false, destination);
            
            // Chain to next flash (guard against let going and commanding re-entrancy)
            if (battleManager.runData.triggers == null) return;
            battleManager.runData.triggers.Fire(new CardFlashedTriggerArgs(cardView.runtimeCard));
            // Remaining flashes are dropped once no enemies are left or the player's blood is at
            // or below zero.
            if (unitManager.enemies.Count == 0 || unitManager.player.currentBlood <= 0) return;

            if (playerTurnManager.isHalted)
            {
                // Defer next flash until halts are resolved
                if (nextIndex < total)
                    playerTurnManager.AddContinuation(() => FlashLoop(total, nextIndex));
                return;
            }

            if (nextIndex < total)
                FlashLoop(total, nextIndex);
        };

        // No player is asked, so a card with a choice action gets its branch picked with the
        // battle RNG before animating, and that index is passed to the choice animation.
        var flashChoice = ChooseAction.Find(cardView.runtimeCard.EffectiveTemplate.Actions);
        if (flashChoice != null)
        {
            flashChoice.selectedBranch = RNGManager.Instance.Battle.Next(0, flashChoice.branches.Count);
        }
        var consumedVisual = destination == CardPileType.ConsumedCards;

        if (flashChoice != null)
            cardAnimator.AnimateFlashChoiceCard(
                cardView, drawPile.transform, targeting.transform, destTransform,
                flashChoice, flashChoice.selectedBranch, onComplete,
                isConsumed: consumedVisual);
        else
            cardAnimator.AnimateFlashCard(
                cardView, drawPile.transform, targeting.transform, destTransform, onComplete,
                isConsumed: consumedVisual);
    }

    /// <summary>
    /// Only these ten slots are copied into the new TargetingSlots; the original object is never
    /// assigned to.
    /// </summary>
    static TargetingSlots BuildFlashTargetingSlots(TargetingSlots original)
    {
        // Unit selectors -> TargetRandomUnit (IncludePlayer = false)
        // Card selectors -> RandomCardsInPile (from hand)
        // Everything else passes through unchanged
        return new TargetingSlots
        {
            unitSlot1 = ConvertUnitStrategy(original.unitSlot1),
            unitSlot2 = ConvertUnitStrategy(original.unitSlot2),
            unitSlot3 = ConvertUnitStrategy(original.unitSlot3),
            unitSlot4 = ConvertUnitStrategy(original.unitSlot4),
            unitSlot5 = ConvertUnitStrategy(original.unitSlot5),
            cardSlot1 = ConvertCardStrategy(original.cardSlot1),
            cardSlot2 = ConvertCardStrategy(original.cardSlot2),
            cardSlot3 = ConvertCardStrategy(original.cardSlot3),
            cardSlot4 = ConvertCardStrategy(original.cardSlot4),
            cardSlot5 = ConvertCardStrategy(original.cardSlot5),
        };
    }

    static IUnitTargetingStrategy ConvertUnitStrategy(IUnitTargetingStrategy strategy)
    {
        if (strategy == null) return null;
        // Both single and multi unit selection become a TargetRandomUnit that excludes the player.
        if (strategy is Entities.Targeting.PlayerSelectedUnit or Entities.Targeting.PlayerUnitMultiselect)
            return new Entities.Targeting.TargetRandomUnit { IncludePlayer = false };
        return strategy;
    }

    static ICardTargetingStrategy ConvertCardStrategy(ICardTargetingStrategy strategy)
    {
        if (strategy == null) return null;
        if (strategy is Entities.Targeting.PlayerSelectedCard)
            return new Entities.Targeting.RandomCardsInPile { targetPile = CardPileType.Hand, amount = 1 };
        // Multiselect keeps its Count as the number of random hand cards, while single select
        // becomes exactly 1.
        if (strategy is Entities.Targeting.PlayerCardMultiselect multiselect)
            return new Entities.Targeting.RandomCardsInPile { targetPile = CardPileType.Hand, amount = multiselect.Count };
        return strategy;
    }

    public void PlayCard(CardView card)
    {
        // Disables every hand card, removes the card from the hand by nonce and records it as
        // cardInPlay; handNonce stays on the card so UnplayCard can Restore it under that nonce.
        foreach (var handCard in hand)
            handCard.interactionHandler.enabled = false;
        hand.Remove(card.handNonce);
        cardInPlay = card;

        // Cards that don't animate away upon being played
        if (targeting.CardStaysInHand)
            return;

        handLayout.UpdateCardPositions();

        card.transform.SetParent(targeting.transform);
        card.SetPosition(Vector3.zero, Quaternion.identity, true);
    }

    public void UnplayCard()
    {
        // Reverses PlayCard and needs cardInPlay to be set; the card is reparented unless
        // targeting says it stays in hand, the same check PlayCard makes.
        hand.Restore(cardInPlay.handNonce, cardInPlay);

        if (!targeting.CardStaysInHand)
            cardInPlay.transform.SetParent(handLayout.cardContainer);

        handLayout.ReattachCard();

        foreach (var handCard in hand)
            handCard.interactionHandler.enabled = true;
        cardInPlay = null;
    }

    /// <summary>
    /// There is no Hand entry: Hand and any other unlisted type fall through to the discard pile.
    /// </summary>
    public CardPile GetPile(CardPileType type) => type switch {
        CardPileType.DrawPile => drawPile,
        CardPileType.LiquefyPile => liquefyPile,
        CardPileType.ConsumedCards => consumedPile,
        _ => discardPile,
    };

    public void FinishPlayCard(CardView card, CardPileType destination, bool fromHand, bool skipVisuals = false)
    {
        // Moment cards skip add to pile (they get recycled)
        if (!card.runtimeCard.GetKeywordFlags().HasFlag(KeywordFlags.Moment))
        {
            GetPile(destination).Add(card, skipVisuals);
            if (!skipVisuals)
                card.gameObject.SetActive(false);

            // The liquefied trigger fires only for non-moment cards that actually land in the
            // liquefy pile.
            if (destination == CardPileType.LiquefyPile)
                battleManager.runData.triggers.Fire(new CardLiquefiedTriggerArgs(card.runtimeCard));
        }

        if (card.interactionHandler != null)
            card.interactionHandler.enabled = false;

        // -1 marks the card as out of the hand; DiscardCard checks for this before touching the
        // hand.
        card.handNonce = -1;

        // Only plays from hand restore the hand; flashes pass fromHand false, which leaves
        // cardInPlay and the hand's handlers alone.
        if (fromHand)
        {
            // Rearrange cards in hand and re-enable dragging for all remaining cards
            handLayout.ReattachCard();

            foreach (var handCard in hand)
                handCard.interactionHandler.enabled = true;
            cardInPlay = null;
            MarkAllCardsDirty();
        }
    }

    public void DestroyCardView(CardView card)
    {
        // Takes the card out of the hand by its nonce, lays out the remaining hand, and leaves the
        // card itself to the destroy animation.
        hand.Remove(card.handNonce);

        handLayout.UpdateCardPositions();

        battleManager.animationManager.cardAnimator.AnimateDestroyCard(card);
        MarkAllCardsDirty();
    }

    public void MarkAllCardsDirty()
    {
        // Unlike EnumerateAllCards, this loop includes the consumed pile.
        foreach (var pile in new[] { drawPile, discardPile, liquefyPile, consumedPile })
            foreach (var card in pile.cards)
                card.MarkDirty();
        foreach (var card in hand)
            card.MarkDirty();
        if (cardInPlay != null)
            cardInPlay.MarkDirty();
    }

    public void DiscardCard(CardView card)
    {
        // Works both for cards in the hand and for cards elsewhere: the hand is touched only when
        // handNonce is 0 or more. The card always ends in the discard pile and fires the discarded
        // trigger.
        if (card.handNonce >= 0)
        {
            hand.Remove(card.handNonce);
            card.handNonce = -1;
            handLayout.UpdateCardPositions();
        }

        if (card.interactionHandler != null)
            card.interactionHandler.enabled = false;

        discardPile.Add(card);
        battleManager.runData.triggers.Fire(new CardDiscardedTriggerArgs(card.runtimeCard));
        MarkAllCardsDirty();
    }
}
