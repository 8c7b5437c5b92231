/*
 * Records one pile card by its id. A card whose id is zero or negative also gets a full
 * RuntimeCardSaveData copy, while positive ids are saved as the id alone.
 */
using System;
using UnityEngine;

[Serializable]
public class CardPileSaveData
{
    public int cardId;
    public RuntimeCardSaveData temporaryCardData;

    public static CardPileSaveData FromCardView(CardView cardView)
    {
        RuntimeCard runtimeCard = cardView.runtimeCard;
        CardPileSaveData cardPileData = new CardPileSaveData
        {
            cardId = runtimeCard.id
        };

        if (runtimeCard.id <= 0)
        {
            cardPileData.temporaryCardData = RuntimeCardSaveData.FromRuntimeCard(runtimeCard);
        }

        return cardPileData;
    }
}
