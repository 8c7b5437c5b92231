/// <summary>
/// Three rarity tiers; Common is zero, so an unset field reads as Common.
/// </summary>
public enum Rarity
{
    Common,
    Rare,
    Unique,
}
