/*
 * Returns a value from the battle RNG, with min and max + 1 as the bounds, the same way with or
 * without a battle context.
 */
using System;

[Serializable]
public class RandomValueGetter : AbstractGetter
{
    public int min;
    public int max;

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        return RNGManager.Instance.NextBattle(min, max + 1);
    }

    protected override int GetValueInternal(RunData runData)
    {
        return RNGManager.Instance.NextBattle(min, max + 1);
    }
}
