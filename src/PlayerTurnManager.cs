/*
 * Runs the player's side of a battle: starting a turn (shield loss, turn-start triggers, the Sleep
 * skip, drawing), playing a card through an optional branch choice, targeting and casting,
 * resolving its actions and routing it to a pile, and ending the turn by discarding and handing
 * over to the enemy phase. Work that must wait is queued in continuations; Halt pauses the queue
 * and ResumeFromHalt drains it in order until an action halts again, and a drain that reaches the
 * end calls Idle to re-enable the end-turn button. StartTurn and Cast both finish by draining that
 * queue. The two serializable classes at the end hold per-battle reward adjustments that
 * RewardsManager reads from the BattleManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTurnManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by other code; every shortcut property below dereferences it, so it must be set
    /// before any turn method runs.
    /// </summary>
    [HideInInspector] public BattleManager battleManager;
    
    public Button endTurnButton;
    [SerializeField] private TMPro.TMP_Text endTurnButtonText;
    /// <summary>
    /// Read by Idle: while true, Idle leaves the end-turn button disabled.
    /// </summary>
    public bool endTurnLocked;
    /// <summary>
    /// Set by Halt and cleared only by ResumeFromHalt; ExecuteBatch checks it after each action,
    /// and Cast checks it before draining.
    /// </summary>
    public bool isHalted;
    /// <summary>
    /// Actions waiting to run; nothing here runs until ResumeFromHalt, and ExecuteBatch puts back
    /// the unrun tail of a halted batch.
    /// </summary>
    public List<Action> continuations = new List<Action>();
    /// <summary>
    /// Incremented at the top of StartTurn, so starting from 0 the first turn is 1, which gates the
    /// demo panel and the starter-card draw.
    /// </summary>
    public int turnNumber;

    public BattleUnitManager unitManager => battleManager.unitManager;
    public BattleCardManager cardManager => battleManager.cardManager;
    public Targeting targeting => battleManager.targeting;
    public RunData runData => battleManager.runData;

    private void Awake()
    {
        if (endTurnButtonText)
            endTurnButtonText.text = SharedConfig.Instance.UIStrings.EndTurnButtonText;
    }
    
    public void AddContinuation(Action callback)
    {
        continuations.Add(callback);
    }
    
    /// <summary>
    /// Only raises the flag; the action currently running finishes, and ExecuteBatch stops after
    /// it.
    /// </summary>
    public void Halt()
    {
        isHalted = true;
    }
    
    public void ResumeFromHalt()
    {
        // The queue is copied and cleared before running, so actions queued during the batch land
        // in the fresh list and do not run in this batch.
        List<Action> toRun = new List<Action>(continuations);
        continuations.Clear();
        isHalted = false;
        ExecuteBatch(toRun, 0);
    }

    /// <summary>
    /// Runs one action per call and recurses to the next; only reaching the end calls Idle, so a
    /// halted batch leaves the button as it was.
    /// </summary>
    void ExecuteBatch(List<Action> batch, int index)
    {
        if (index >= batch.Count)
        {
            Idle();
            return;
        }

        batch[index]();

        if (isHalted)
        {
            // The unrun tail is appended after anything the halting action queued; e.g. batch [A,
            // B, C] where A queues X and halts leaves continuations as [X, B, C].
            for (int i = index + 1; i < batch.Count; i++)
                continuations.Add(batch[i]);
            return;
        }

        ExecuteBatch(batch, index + 1);
    }

    public void StartTurn()
    {
        // Stays disabled until a drain of the queue reaches its end and calls Idle.
        endTurnButton.interactable = false;
        turnNumber++;
        CombatLog.Instance.LogTurnStart(turnNumber, true);

        // Reset what the player thinks is the last source of damage
        unitManager.player.lastDamageSource = DamageSource.Unknown;

        // Lose shield (retain half if enabled)
        if (runData.retainHalfShield)
            unitManager.player.LoseShield(unitManager.player.shield / 2);
        else
            unitManager.player.LoseShield();

        // Fire turn start trigger
        var turnStart = new TurnStartingTriggerArgs(turnNumber);
        // The player's own trigger is injected before the run-wide triggers fire.
        UnitTriggers.Inject(unitManager.player.TurnStartingTrigger, turnStart);
        runData.triggers.Fire(turnStart);

        // Check if turn should be skipped
        Status sleepStatus = unitManager.player.FindStatusByName("Sleep");
        if (sleepStatus != null)
        {
            // One Sleep stack is spent per skipped turn; the return below skips the draw and
            // leaves queued continuations undrained.
            unitManager.player.ReduceStatus(sleepStatus, 1);
            SkipTurn();
            return;
        }

        if (turnNumber == 1)
        {
            if (DemoMode.Active && runData.currentFloor >= 2)
            {
                // Queued rather than shown at once, so the panel appears only when ResumeFromHalt
                // drains the queue at the end of this method, after the draw.
                AddContinuation(() =>
                {
                    battleManager.demoEndPanel.Show();
                });
            }
            // Starter cards are drawn first so they appear at the front of the hand
            int starterCount = cardManager.drawPile.cards.Count(cv => cv.runtimeCard.GetKeywordFlags().HasFlag(KeywordFlags.Starter));
            if (starterCount > 0)
                cardManager.DrawCards(starterCount, c => c.Keywords.Exists(k => k.flags.HasFlag(KeywordFlags.Starter)));
        }

        // Draw cards for the new turn
        cardManager.DrawCards(runData.drawAmount);
        // With nothing queued, ExecuteBatch goes straight to Idle and the button is enabled unless
        // endTurnLocked.
        ResumeFromHalt();
    }

    /// <summary>
    /// Fires the same turn-ending triggers as EndTurn, stopping if the player's blood reaches 0
    /// after either stage, but clears no modifiers and discards nothing before the enemy phase
    /// starts.
    /// </summary>
    private void SkipTurn()
    {
        CombatLog.Instance.LogSkippedTurn(unitManager.player);
        UnitTriggers.Inject(unitManager.player.TurnEndingTrigger, new TurnEndingTriggerArgs());
        if (unitManager.player.currentBlood <= 0) return;

        runData.triggers.Fire(new TurnEndingTriggerArgs());
        if (unitManager.player.currentBlood <= 0) return;

        endTurnButton.interactable = false;
        battleManager.phase = BattlePhase.EnemyTurn;
        battleManager.NextTurn();
    }

    public void Discard(CardView card)
    {
    }

    public void Idle()
    {
        // The button becomes clickable exactly when endTurnLocked is false.
        endTurnButton.interactable = !endTurnLocked;
    }

    public void ResumeFromIdle()
    {
        Idle();
    }
    
    public void Target(CardView cardToPlay)
    {
        // The card is put into play first; OnBranchSelected later reads it back from
        // cardManager.cardInPlay rather than capturing it.
        cardManager.PlayCard(cardToPlay);

        // Handle ChooseAction - show choices before entering targeting
        var choose = ChooseAction.Find(cardToPlay.runtimeCard.EffectiveTemplate.Actions);
        if (choose != null)
        {
            // Targeting and casting are deferred to OnBranchSelected, which the choice panel calls
            // with the picked branch index.
            battleManager.choicesPlace.Show(cardToPlay, choose, OnBranchSelected);
            return;
        }

        EnterTargetingOrCast(cardToPlay);
    }

    private void EnterTargetingOrCast(CardView cardToPlay)
    {
        TargetingSlots slots = cardToPlay.runtimeCard.EffectiveTemplate.targetingSlots;
        targeting.amountNeeded = slots.GetRequiredUnitTargetCount();
        targeting.cardAmountNeeded = slots.GetRequiredCardTargetCount();

        // In click-play mode targeting opens even for a card that needs no targets.
        if (targeting.amountNeeded > 0 || targeting.cardAmountNeeded > 0 || targeting.clickPlayMode)
        {
            targeting.sourceCard = cardToPlay;
            targeting.gameObject.SetActive(true);
        }
        else
        {
            Cast();
        }
    }

    /// <summary>
    /// Target counts come from the chosen branch applied to the card's base slots; unlike
    /// EnterTargetingOrCast, clickPlayMode does not force targeting here.
    /// </summary>
    private void OnBranchSelected(int branchIndex)
    {
        CardView cardToPlay = cardManager.cardInPlay;
        RuntimeCard runtimeCard = cardToPlay.runtimeCard;

        ChooseAction choose = ChooseAction.Find(runtimeCard.EffectiveTemplate.Actions);
        TargetingSlots baseSlots = runtimeCard.EffectiveTemplate.targetingSlots;

        // Swap description to the selected branch's description
        LocalizedString branchDesc = choose.branches[branchIndex].description;
        // An empty branch description keeps the card's base text.
        if (!string.IsNullOrEmpty(branchDesc))
        {
            cardToPlay.descriptionOverride = branchDesc;
            cardToPlay.MarkDirty();
        }

        targeting.amountNeeded = choose.GetRequiredUnitTargetCount(baseSlots);
        targeting.cardAmountNeeded = choose.GetRequiredCardTargetCount(baseSlots);

        if (targeting.amountNeeded > 0 || targeting.cardAmountNeeded > 0)
        {
            targeting.sourceCard = cardToPlay;
            targeting.gameObject.SetActive(true);
        }
        else
        {
            Cast();
        }
    }
    
    /// <summary>
    /// Clears the same targeting fields as Cast, then undoes the play: the branch text is dropped,
    /// the card returns via UnplayCard, and every card is redrawn.
    /// </summary>
    public void CancelTargeting()
    {
        targeting.gameObject.SetActive(false);
        if (targeting.sourceCard != null)
            targeting.sourceCard.outline.enabled = false;
        targeting.singleTargetDragMode = false;
        targeting.clickPlayMode = false;
        targeting.cardAmountNeeded = 0;
        targeting.hoveringCard = false;
        targeting.sourceCard = null;
        battleManager.choicesPlace.Hide();

        // Restore base description if a branch was selected
        CardView cancelledCard = cardManager.cardInPlay;
        if (cancelledCard != null && !string.IsNullOrEmpty(cancelledCard.descriptionOverride))
        {
            cancelledCard.descriptionOverride = null;
            cancelledCard.MarkDirty();
        }

        cardManager.UnplayCard();
        cardManager.MarkAllCardsDirty();

        // Re-trigger hover so the hovered card rises
        cardManager.handLayout.TriggerHoverUnderCursor();

        Idle();
    }
    
    /// <summary>
    /// Not a pure query: a Consume card advances runData.consumeToLiquefyCounter, so Cast calls it
    /// once per play.
    /// </summary>
    public CardPileType GetCardDestination(RuntimeCard runtimeCard)
    {
        KeywordFlags keywords = runtimeCard.GetKeywordFlags();

        if (keywords.HasFlag(KeywordFlags.Consume))
        {
            // Consume to Liquefy counter tracks consecutive Consume plays
            if (runData.consumeToLiquefyCounter > 0)
            {
                // The counter advances only once it is already above 0. From 1, successive Consume
                // plays give 2 and 3, which are consumed, and then 4, which resets it to 1 and
                // sends that card to the Liquefy pile, so every third one is liquefied.
                runData.consumeToLiquefyCounter++;
                if (runData.consumeToLiquefyCounter > 3)
                {
                    runData.consumeToLiquefyCounter = 1;
                    return CardPileType.LiquefyPile;
                }
            }
            return CardPileType.ConsumedCards;
        }
        else if (keywords.HasFlag(KeywordFlags.Liquefy) && !unitManager.player.unquenchable)
        {
            return CardPileType.LiquefyPile;
        }
        else
        {
            return CardPileType.DiscardPile;
        }
    }

    public void ResolvePlayedCard(CardView card, TargetingSlots slots, bool fromHand, CardPileType destination)
    {
        ErrorContext.Log($"ResolvePlayedCard: {card.runtimeCard.template.guid}");

        RuntimeCard runtimeCard = card.runtimeCard;
        AnimationManager anim = battleManager.animationManager;
        // Pending animations are flushed before recording, so this card's effects play as their
        // own sequence when StopRecordingAndPlay runs below.
        anim.FastForward();
        anim.StartRecording(unitManager.player);
        anim.MarkBeat();

        // Fire playing card trigger (artifacts may increase DoTimes)
        var playingCard = new PlayingCardTriggerArgs(card, Array.Empty<RuntimeBattleUnit>(), 1, fromHand);
        UnitTriggers.Inject(unitManager.player.PlayingCardTrigger, playingCard);
        runData.triggers.Fire(playingCard);

        // Execute card actions
        Card effectiveTemplate = runtimeCard.EffectiveTemplate;
        ChooseAction choosePlayed = ChooseAction.Find(effectiveTemplate.Actions);
        // The template stays on resolvingCardStack for every repetition and for nothing after, as
        // it is popped before the finished trigger.
        cardManager.resolvingCardStack.Push(effectiveTemplate);
        // Runs once per DoTimes as left by the playing-card triggers above; if one raises it to 2,
        // the actions resolve twice with the same slots.
        for (int i = 0; i < playingCard.DoTimes; i++)
        {
            unitManager.Resolve(unitManager.player, effectiveTemplate.Actions, slots, effectiveTemplate.calculatorSlots, ctx => ctx.OnNewBeat = anim.MarkBeat, runtimeCard);
        }
        if (choosePlayed != null)
        {
            // Reset only after all repetitions, so every repetition follows the same branch and
            // the next play starts with no branch and the base text.
            choosePlayed.selectedBranch = -1;
            card.descriptionOverride = null;
        }
        cardManager.resolvingCardStack.Pop();

        // Fire card finished playing trigger
        var finished = new CardFinishedPlayingTriggerArgs(effectiveTemplate, runtimeCard);
        UnitTriggers.Inject(unitManager.player.CardFinishedPlayingTrigger, finished);
        runData.triggers.Fire(finished);

        anim.StopRecordingAndPlay(false);

        // Apply post-play keyword effects (Sealing makes other non-Sealing cards unplayable)
        KeywordFlags keywords = runtimeCard.GetKeywordFlags();
        if (keywords.HasFlag(KeywordFlags.Sealing))
        {
            CardModifier unplayableModifier = AssetRegistry.Instance.unplayableForTurnModifier;
            // Covers cards in every pile, not only the hand; the played card and other Sealing
            // cards are left playable.
            foreach (CardView cv in cardManager.EnumerateAllCards())
            {
                if (cv == card) continue;
                KeywordFlags cvKeywords = cv.runtimeCard.GetKeywordFlags();
                if (!cvKeywords.HasFlag(KeywordFlags.Sealing))
                    cv.runtimeCard.AddModifier(unplayableModifier);
            }
        }

        // Kicker: playing a card without Kicker makes Kicker cards unplayable for the turn
        if (!keywords.HasFlag(KeywordFlags.Kicker))
        {
            CardModifier unplayableModifier = AssetRegistry.Instance.unplayableForTurnModifier;
            foreach (CardView cv in cardManager.EnumerateAllCards())
            {
                KeywordFlags cvKeywords = cv.runtimeCard.GetKeywordFlags();
                if (cvKeywords.HasFlag(KeywordFlags.Kicker))
                    cv.runtimeCard.AddModifier(unplayableModifier);
            }
        }

        // Remove consumed cards from the run
        if (destination == CardPileType.ConsumedCards)
        {
            // A consumed card leaves the run's deck before FinishPlayCard moves its view.
            battleManager.runData.RemoveCard(runtimeCard);
        }

        cardManager.FinishPlayCard(card, destination, fromHand);
    }
    
    public void Cast()
    {
        // Selected unit and card targets are not cleared here, so the combat log line below still
        // reports them.
        targeting.gameObject.SetActive(false);
        if (targeting.sourceCard != null)
            targeting.sourceCard.outline.enabled = false;
        targeting.singleTargetDragMode = false;
        targeting.clickPlayMode = false;
        targeting.cardAmountNeeded = 0;
        targeting.hoveringCard = false;
        targeting.sourceCard = null;

        void AfterCast()
        {
            battleManager.SaveBattleState();
            Idle();
        }

        CardView card = cardManager.cardInPlay;
        CombatLog.Instance.LogCardPlayed(card.runtimeCard.EffectiveTemplate.Name, targeting.selectedUnitTargets, targeting.selectedCardTargets);

        int bloodPrice = card.runtimeCard.GetBloodPrice();
        if (bloodPrice > 0)
        {
            cardManager.bloodPricePayer.Pay(unitManager.player, bloodPrice, card.runtimeCard.EffectiveTemplate.Name);
            // A price that killed the player ended the run.
            if (battleManager.runData.triggers == null) return;
            battleManager.runData.triggers.Fire(new BloodPricePaidTriggerArgs(bloodPrice));
        }

        // The only place a cast computes the destination, so the consume counter advances once per
        // cast.
        CardPileType destination = GetCardDestination(card.runtimeCard);
        KeywordFlags castKeywords = card.runtimeCard.GetKeywordFlags();
        if (castKeywords.HasFlag(KeywordFlags.Moment))
        {
            // A Moment card is animated as destroyed, though the destination computed above is
            // still passed on to ResolvePlayedCard.
            battleManager.animationManager.cardAnimator.AnimateDestroyCard(card);
        }
        else if (destination == CardPileType.ConsumedCards)
        {
            battleManager.animationManager.cardAnimator.AnimateConsumeCard(card, cardManager.GetPile(destination).transform);
        }
        else
        {
            List<ResolveCardInfo> infos = new List<ResolveCardInfo> { new ResolveCardInfo(card, card.transform.position) };
            battleManager.animationManager.cardAnimator.AnimateCardsToPile(infos, cardManager.GetPile(destination).transform);
        }
        ResolvePlayedCard(card, card.runtimeCard.EffectiveTemplate.targetingSlots, true, destination);

        // Work queued while the card resolved (Pincushion's draw) runs now, then the save and the
        // button re-enable; if resolution halted, all of it waits until the halted work has finished.
        AddContinuation(AfterCast);
        if (!isHalted)
            ResumeFromHalt();
    }

    public void EndTurn()
    {
        // Runs the turn-end sequence: triggers, clearing turn-scoped modifiers, destroying
        // Moments, discarding, then the enemy phase.
        CombatLog.Instance.LogEndTurn(unitManager.player);

        // Disable end turn button
        endTurnButton.interactable = false;
         
        // Fast forward animations to avoid visual clutter
        battleManager.animationManager.FastForward();
        
        // Don't end turn if battle is already over
        if (unitManager.enemies.Count == 0) return;
        
        // Fire turn end trigger
        UnitTriggers.Inject(unitManager.player.TurnEndingTrigger, new TurnEndingTriggerArgs());
        // A trigger that drops the player's blood to 0 stops the sequence here, and again after
        // the run-wide triggers.
        if (unitManager.player.currentBlood <= 0) return;

        runData.triggers.Fire(new TurnEndingTriggerArgs());
        if (unitManager.player.currentBlood <= 0) return;

        // Clear all turn-scoped modifiers
        foreach (CardView cv in cardManager.EnumerateAllCards())
            cv.runtimeCard.ClearModifiers(ModifierScope.Turn);

        // Destroy moments in hand
        foreach (CardView card in cardManager.hand.Where(cv => cv.runtimeCard.GetKeywordFlags().HasFlag(KeywordFlags.Moment)).ToList())
        {
            // Moments are removed first, so they never reach the discard pile; ToList gives the
            // loop a fixed snapshot of the hand.
            cardManager.DestroyCardView(card);
        }

        // Discard hand except retained cards
        List<CardView> toDiscard = cardManager.hand.Where(x => !x.runtimeCard.GetKeywordFlags().HasFlag(KeywordFlags.Retain)).ToList();
        // Positions are captured before DiscardCard, so the animation starts where the cards sat
        // in the hand.
        List<ResolveCardInfo> discardInfos = toDiscard.Select(cv => new ResolveCardInfo(cv, cv.transform.position)).ToList();
        foreach (CardView card in toDiscard)
        {
            cardManager.DiscardCard(card);
        }

        // Animate discarding to pile, then start enemy turn
        battleManager.animationManager.cardAnimator.AnimateCardsToPile(discardInfos, cardManager.discardPile.transform, onComplete: () =>
        {
            // The enemy phase starts only when the discard animation completes.
            battleManager.phase = BattlePhase.EnemyTurn;
            battleManager.NextTurn();
        });
    }
}

[Serializable]
public class ArtifactRewardModifier
{
    /// <summary>
    /// ApplyArtifactModifiers adds up to count extra artifacts of this type, stopping early when no
    /// unowned candidate remains.
    /// </summary>
    public ArtifactType artifactType;
    public int count;
}

[Serializable]
public class ShardRewardModifier
{
    /// <summary>
    /// Its value is added to the shard reward and may be negative; the total is clamped at 0 after
    /// all modifiers.
    /// </summary>
    [SerializeReference] public AbstractGetter addValue;
}
