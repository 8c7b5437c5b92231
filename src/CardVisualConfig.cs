/*
 * Asset holding one display color per card rarity; GetRarityColor returns the matching color, and
 * white for any rarity outside the three listed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CardVisualConfig", menuName = "Game/Configs/Card Visual Config")]
public class CardVisualConfig : ScriptableObject
{
    [Header("Rarity Colors")]
    public Color CommonColor = Color.white;
    public Color RareColor = new Color(1f, 0.8f, 0f); // Gold
    public Color UniqueColor = new Color(0.8f, 0.4f, 1f); // Purple

    public Color GetRarityColor(Rarity rarity)
    {
        return rarity switch
        {
            Rarity.Common => CommonColor,
            Rarity.Rare => RareColor,
            Rarity.Unique => UniqueColor,
            _ => Color.white
        };
    }
}
