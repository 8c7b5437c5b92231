using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A saved RuntimeCard: its id, its template's guid and its modifiers. The lower-case name is the
/// one every caller uses.
/// </summary>
[Serializable]
public class runtimeCardSaveData
{
    public int id;
    public string cardGuid;
    public List<CardModifierSaveData> modifiers = new List<CardModifierSaveData>();

    public static runtimeCardSaveData FromRuntimeCard(RuntimeCard card)
    {
        return new runtimeCardSaveData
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
