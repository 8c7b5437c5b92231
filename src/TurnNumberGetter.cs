/*
 * Returns the caster enemy's turn number counted from one, or 0 when there is no context, caster
 * or enemy.
 */
using System;

[Serializable]
public class TurnNumberGetter : AbstractGetter
{
    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        if (ctx?.Caster?.enemy == null)
            return 0;

        return ctx.Caster.enemy.turnsTaken + 1;
    }
}
