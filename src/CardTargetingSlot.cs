/// <summary>
/// Five named slots for targeted cards.
/// </summary>
public enum CardTargetingSlot
{
    Card1,
    Card2,
    Card3,
    Card4,
    Card5,
}
