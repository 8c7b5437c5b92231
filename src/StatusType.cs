/// <summary>
/// Testament is a third kind, so don't treat non-buffs as debuffs.
/// </summary>
public enum StatusType
{
    Buff,
    Debuff,
    Testament,
}
