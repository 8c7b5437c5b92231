/*
 * Delegates to the calculator slot named by slot in the context's Calculators, forwarding the unit
 * or card target when the overload supplies one.
 */
using System;

[Serializable]
public class VarSlotGetter : AbstractGetter
{
    public CalculatorSlot slot;

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        return ctx.Calculators.GetValue(slot, ctx);
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeBattleUnit unitTarget)
    {
        return ctx.Calculators.GetValue(slot, ctx, unitTarget);
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeCard cardTarget)
    {
        return ctx.Calculators.GetValue(slot, ctx, cardTarget);
    }
}
