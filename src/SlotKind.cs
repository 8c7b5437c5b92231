/// <summary>
/// Specific slots use a set item; Random slots pick one instead.
/// </summary>
public enum SlotKind
{
    Specific,
    Random
}
