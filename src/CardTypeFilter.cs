/// <summary>
/// Card type filter in which Any lets every type through.
/// </summary>
public enum CardTypeFilter
{
    Any,
    Attack,
    Skill,
    Combo,
}
