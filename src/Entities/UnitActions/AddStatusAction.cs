/*
 * Applies one status to every target resolved from the execution context.
 */
using System;
using UnityEngine;
namespace Entities.UnitActions;

[Serializable]
public class AddStatusAction : ActionOnUnits {
    public Status status;
    [SerializeReference]
    public AbstractGetter stacks;
    public override void Execute(ActionExecutionContext ctx){
        foreach(var target in ResolveTargets(ctx)){
            // The getter runs once per target, so different targets can receive different stack
            // counts.
            int value = stacks.GetValue(ctx, target);
            target.ApplyStatus(status, value);
        }
    }
}
