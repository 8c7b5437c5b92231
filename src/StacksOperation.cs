/// <summary>
/// Stack operations; Set is zero, so an unset field reads as Set.
/// </summary>
public enum StacksOperation
{
    Set,
    Add
}
