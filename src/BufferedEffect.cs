/// <summary>
/// A pending display effect: a target view, an amount and its number type.
/// </summary>
public struct BufferedEffect
{
    public BattleUnitView target;
    public int amount;
    public DamageNumberType type;
}
