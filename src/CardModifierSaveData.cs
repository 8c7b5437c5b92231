/*
 * Stores a card modifier as its template GUID and stack count, and restores a RuntimeCardModifier
 * by finding the template through AssetLookup and then setting the saved stacks on it.
 */
using UnityEngine;
using System;

[Serializable]
public class CardModifierSaveData
{
    public string modifierGuid;
    public int stacks;

    public static CardModifierSaveData FromModifierInstance(RuntimeCardModifier instance)
    {
        return new CardModifierSaveData
        {
            modifierGuid = instance.template.guid,
            stacks = instance.stacks,
        };
    }



    public RuntimeCardModifier ToModifierInstance()
    {
        CardModifier baseModifier = AssetLookup.GetCardModifierByGuid(modifierGuid);
        if (baseModifier == null)
        {
            // A GUID that can't be resolved throws rather than yielding a null modifier.
            throw new InvalidOperationException("Failed to find card modifier with guid: " + modifierGuid);
        }
        return new RuntimeCardModifier(baseModifier)
        {
            stacks = stacks
        };
    }


}
