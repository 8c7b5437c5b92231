using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A saved RuntimeCard: its id, its template's guid and its modifiers.
/// </summary>
[Serializable]
public class RuntimeCardSaveData
{
    public int id;
    public string cardGuid;
    public List<CardModifierSaveData> modifiers = new List<CardModifierSaveData>();

    public static RuntimeCardSaveData FromRuntimeCard(RuntimeCard card)
    {
        return new RuntimeCardSaveData
        {
            id = card.id,
            cardGuid = card.template.guid,
            modifiers = card.modifiers.Select(CardModifierSaveData.FromModifierInstance).ToList(),
        };
    }

    /// <summary>
    /// Rebuilds the card with its saved id, without taking a new id from the counter. Returns null
    /// when no card has the saved guid.
    /// </summary>
    public RuntimeCard ToRuntimeCard()
    {
        Card template = AssetLookup.GetCardByGuid(cardGuid);
        if (template == null)
            return null;

        var card = new RuntimeCard(template, temporary: true) { id = id };
        card.modifiers = modifiers.Select(m => m.ToModifierInstance()).ToList();
        return card;
    }
}
