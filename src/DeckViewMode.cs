/// <summary>
/// Deck view purposes: just viewing, removing, or upgrading a card.
/// </summary>
public enum DeckViewMode
{
    View,
    Remove,
    Upgrade,
}
