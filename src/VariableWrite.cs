/*
 * When enabled, stores a value in the context's variable array at targetSlot's index; otherwise it
 * does nothing.
 */
using System;

[Serializable]
public class VariableWrite
{
    public bool enabled;
    public ContextVarSlot targetSlot;

    public void Write(ActionExecutionContext ctx, int value)
    {
        if (enabled)
            ctx.ContextVars[(int)targetSlot] = value;
    }
}
