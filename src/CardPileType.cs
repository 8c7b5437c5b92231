/// <summary>
/// The places a card can be: draw, hand, discard, liquefy, consumed.
/// </summary>
public enum CardPileType
{
    DrawPile,
    Hand,
    DiscardPile,
    LiquefyPile,
    ConsumedCards,
}
