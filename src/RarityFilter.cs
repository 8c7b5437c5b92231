/*
 * Rarity filter with Any at zero, so each named tier sits one above its Rarity value: Common is 1
 * here but 0 in Rarity.
 */
using UnityEngine;

public enum RarityFilter
{
    Any,
    Common,
    Rare,
    Unique
}
