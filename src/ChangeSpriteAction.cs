/*
 * Action with no targets that swaps the casting unit's view to a configured sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeSpriteAction : TargetlessAction
{
    public Sprite newSprite;

    public override void Execute(ActionExecutionContext ctx)
    {
        ctx.Caster.view.SetSprite(newSprite);
    }
}
