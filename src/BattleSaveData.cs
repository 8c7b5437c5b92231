/*
 * Captures a battle snapshot from a BattleManager: the phase, the player's turn number, whether
 * the rewards screen is up, the player and every enemy unit, each card pile and the card currently
 * being played. FromBattle fills it in one pass. Each card goes through CardPileSaveData, so pile
 * order is kept as list order, and only cards with an id of zero or less carry their full card
 * data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class BattleSaveData
{
    public BattlePhase phase;

    public int enemySnapshotIndex;

    public UnitSaveData playerUnit;
    public List<EnemySaveData> enemies = new List<EnemySaveData>();

    // Card piles
    public List<CardPileSaveData> drawPile = new List<CardPileSaveData>();
    public List<CardPileSaveData> hand = new List<CardPileSaveData>();
    public List<CardPileSaveData> discardPile = new List<CardPileSaveData>();
    public List<CardPileSaveData> liquefyPile = new List<CardPileSaveData>();
    public List<CardPileSaveData> consumedPile = new List<CardPileSaveData>();
    public CardPileSaveData cardInPlay;

    public int playerTurnNumber;

    public bool isInRewards;

    public static BattleSaveData FromBattle(BattleManager battleManager)
    {
        BattleSaveData data = new BattleSaveData();

        // Save phase
        data.phase = battleManager.phase;

        data.playerTurnNumber = battleManager.playerTurnManager.turnNumber;

        // Whether rewards are showing comes from the rewards manager's GameObject being active
        // (activeSelf), not from the phase.
        data.isInRewards = battleManager.rewardsManager.gameObject.activeSelf;

        // Save player unit
        if (battleManager.unitManager.player != null)
        {
            data.playerUnit = UnitSaveData.FromUnit(battleManager.unitManager.player);
        }

        // Save enemy units
        foreach (RuntimeBattleUnit enemy in battleManager.unitManager.enemies)
        {
            data.enemies.Add(EnemySaveData.FromEnemy(enemy));
        }

        BattleCardManager cardManager = battleManager.cardManager;
        data.drawPile = cardManager.drawPile.cards.Select(CardPileSaveData.FromCardView).ToList();
        // The hand is enumerated directly, while the other piles are read through their cards
        // collection.
        data.hand = cardManager.hand.Select(CardPileSaveData.FromCardView).ToList();
        data.discardPile = cardManager.discardPile.cards.Select(CardPileSaveData.FromCardView).ToList();
        data.liquefyPile = cardManager.liquefyPile.cards.Select(CardPileSaveData.FromCardView).ToList();
        data.consumedPile = cardManager.consumedPile.cards.Select(CardPileSaveData.FromCardView).ToList();

        // cardInPlay stays null when no card is mid-play, and CombatStartSave leaves null values
        // out of the JSON.
        if (cardManager.cardInPlay != null)
        {
            data.cardInPlay = CardPileSaveData.FromCardView(cardManager.cardInPlay);
        }

        return data;
    }
}
