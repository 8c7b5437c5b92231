/// <summary>
/// Modifier scopes Permanent, Battle and Turn, numbered zero to two in order.
/// </summary>
public enum ModifierScope
{
    Permanent,
    Battle,
    Turn
}
