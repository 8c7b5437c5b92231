/// <summary>
/// Kinds of floating number: blood, shield, shield gain, heal, nullified.
/// </summary>
public enum DamageNumberType
{
    Blood,
    Shield,
    ShieldGain,
    Heal,
    Nullified,
}
