/// <summary>
/// Class filter: any class, the current class, or classless cards.
/// </summary>
public enum ClassFilter
{
    Any,
    Current,
    Classless,
}
