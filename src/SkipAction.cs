/*
 * Action whose Execute does nothing, so its step in an action list has no effect.
 */
using System;
using UnityEngine;

[Serializable]
public class SkipAction : TargetlessAction
{
    public override void Execute(ActionExecutionContext ctx) { }
}
