/// <summary>
/// Chooses whether the card acted on is the card itself or the target.
/// </summary>
public enum CardSource
{
    Self,
    Target,
}
