/// <summary>
/// Specific slots use a set item; Random slots pick one instead; Empty slots hold none.
/// </summary>
public enum SlotKind
{
    Specific,
    Random,
    Empty
}
