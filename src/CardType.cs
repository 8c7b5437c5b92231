/// <summary>
/// Card types used by type checks such as attack-only effects.
/// </summary>
public enum CardType
{
    Attack,
    Skill,
    Combo,
}
