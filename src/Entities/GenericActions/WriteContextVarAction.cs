/*
 * Evaluates a getter and stores the result in one of the context's variable slots.
 */
using UnityEngine;

namespace Entities.GenericActions
{
    [System.Serializable]
    public class WriteContextVarAction : TargetlessAction
    {
        [SerializeReference] public AbstractGetter value;
        public ContextVarSlot targetSlot;

        public override void Execute(ActionExecutionContext ctx)
        {
            // The slot enum is cast to an index, so ContextVar1 maps to 0 and ContextVar5 maps to
            // 4.
            ctx.ContextVars[(int)targetSlot] = value.GetValue(ctx);
        }
    }
}
