/*
 * Defines a card asset with its display data, blood price, type, upgrade link, keywords, targeting
 * and calculator slots and actions, plus the type-matching rule used by type filters.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class CardTypeExtensions
{
    /// <summary>
    /// Combo counts as both Attack and Skill, so a Combo card matches Attack, Skill or Combo
    /// queries, while an Attack card queried as Combo does not match.
    /// </summary>
    public static bool Matches(this CardType actual, CardType queried)
    {
        if (actual == queried) return true;
        if (actual == CardType.Combo && (queried == CardType.Attack || queried == CardType.Skill)) return true;
        return false;
    }
}

[CreateAssetMenu(fileName = "New Card", menuName = "Game/Card")]
public class Card : ScriptableObject
{
    public string guid;
    
    /// <summary>
    /// Not serialized, so it is not saved with the asset; View exposes it read-only.
    /// </summary>
    [NonSerialized] public CardView view;

    public LocalizedString Name;
    public CharacterClass Class;
    [LocalizedTextArea(3, 10)] public LocalizedString Description;
    public Rarity Rarity;
    public int BloodPrice;
    public CardType Type;
    public Card UpgradedVersion;
    public bool isUpgraded;
    public bool isUncollectible;
    public Sprite CardArt;
    public CardView View => view;

    void OnEnable()
    {
        if (string.IsNullOrEmpty(guid))
        {
            guid = System.Guid.NewGuid().ToString();
        }
    }
    
    public List<Keyword> Keywords = new();
    public TargetingSlots targetingSlots = new();
    public CalculatorSlots calculatorSlots = new();
    
    [SerializeReference] public List<AbstractAction> Actions = new();
}
