/*
 * Defines a card modifier as an editor-created asset plus a runtime wrapper that points at it. The
 * asset holds a blood-price change, keywords to add and remove, and a fake-upgrade flag. The
 * wrapper adds a stack count and reads scope, stackability and the price change straight from the
 * asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Card Modifier", menuName = "Game/Card Modifier")]
public class CardModifier : ScriptableObject
{
    public string guid;
    public ModifierScope scope;
    public bool isStackable;

    [Header("Stats Modifications")]
    public int BloodPriceModifier;

    [Header("Keyword Modifications")]
    public List<Keyword> addedKeywords = new();

    public List<Keyword> removedKeywords = new();

    [Header("Upgrade Override")]
    public bool fakeUpgrade;

    void OnEnable()
    {
        // Only an empty id is filled, so an id already stored on the asset is kept each time it is
        // enabled.
        if (string.IsNullOrEmpty(guid))
            guid = Guid.NewGuid().ToString();
    }
}

[Serializable]
public class RuntimeCardModifier
{
    public CardModifier template;
    public int stacks;

    public RuntimeCardModifier(CardModifier template)
    {
        this.template = template;
        // A new wrapper starts at one stack.
        this.stacks = 1;
    }
    
    public ModifierScope Scope => template.scope;
    public bool IsStackable => template.isStackable;
    public int BloodPriceModifier => template.BloodPriceModifier;
}
