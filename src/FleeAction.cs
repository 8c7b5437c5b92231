/*
 * Removes the casting unit through the unit manager when executed.
 */
using System;
using UnityEngine;

[Serializable]
public class FleeAction : TargetlessAction
{
    public override void Execute(ActionExecutionContext ctx)
    {
        ctx.UnitManager.RemoveUnit(ctx.Caster);
    }
}
