/*
 * Payload types for trigger dispatch, where handlers are chosen by the payload's type, so each
 * class also serves as the identity of its trigger. Classes without fields still matter, because
 * firing an instance reaches only the handlers for that exact type. Most fields are set once in
 * constructors. The public fields that are not readonly can be changed by a handler, and because
 * one instance is handed to every handler in turn, later handlers see the change.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitDyingTriggerArgs
{
    public RuntimeBattleUnit unit;

    public UnitDyingTriggerArgs(RuntimeBattleUnit unit)
    {
        this.unit = unit;
    }
}

public class TurnStartingTriggerArgs
{
    public readonly int TurnNumber;
    /// <summary>
    /// The turn number defaults to 0 when the caller omits it.
    /// </summary>
    public TurnStartingTriggerArgs(int turnNumber = 0) { TurnNumber = turnNumber; }
}

public class TurnEndingTriggerArgs
{
}

public class PlayingCardTriggerArgs
{
    public readonly CardView CardInPlay;
    public readonly RuntimeBattleUnit[] Targets;
    public readonly bool FromHand;
    /// <summary>
    /// Unlike the readonly fields beside it, DoTimes is writable, so handlers can change the repeat
    /// count this payload carries.
    /// </summary>
    public int DoTimes;

    public PlayingCardTriggerArgs(CardView cardInPlay, RuntimeBattleUnit[] targets, int doTimes, bool fromHand = true)
    {
        CardInPlay = cardInPlay;
        Targets = targets;
        DoTimes = doTimes;
        FromHand = fromHand;
    }
}

public class DrawingCardsTriggerArgs
{
    public List<CardView> drawnCards;
    public DrawingCardsTriggerArgs(List<CardView> cards)
    {
        // The caller's list is stored as is and not copied, so changes made through either
        // reference are shared.
        this.drawnCards = cards;
    }
}

public class WishingCardsTriggerArgs
{
}

public class DrawResolvedTriggerArgs
{
    public int discardedCount;
    public DrawResolvedTriggerArgs(int discardedCount)
    {
        this.discardedCount = discardedCount;
    }
}

public class RestartingDrawTriggerArgs
{
}

public class TakeDamageTriggerArgs
{
    public RuntimeBattleUnit attacker;
    public int amount;

    public TakeDamageTriggerArgs(RuntimeBattleUnit attacker, int amount)
    {
        this.attacker = attacker;
        this.amount = amount;
    }
}
public class DealDamageTriggerArgs
{
    public RuntimeBattleUnit target;
    public int amount;

    public DealDamageTriggerArgs(RuntimeBattleUnit target, int amount)
    {
        this.target = target;
        this.amount = amount;
    }
}
public class PerformingEnemyActionTriggerArgs
{
    public int DoTimes;

    public PerformingEnemyActionTriggerArgs(int doTimes)
    {
        DoTimes = doTimes;
    }
}

public class CardFinishedPlayingTriggerArgs
{
    /// <summary>
    /// The scene-level card view. Only valid during the play animation.
    /// </summary>
    public readonly Card Card;
    /// <summary>
    /// The persistence-level RuntimeCard.
    /// </summary>
    public readonly RuntimeCard RuntimeCard;

    public CardFinishedPlayingTriggerArgs(Card card, RuntimeCard runtimeCard)
    {
        Card = card;
        RuntimeCard = runtimeCard;
    }
}
