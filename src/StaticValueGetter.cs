/*
 * Getter that returns its configured constant whether it is read with a battle context or with run
 * data.
 */
using System;

[Serializable]
public class StaticValueGetter : AbstractGetter
{
    public int value;

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        return value;
    }

    protected override int GetValueInternal(RunData runData)
    {
        return value;
    }
}
