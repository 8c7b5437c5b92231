/*
 * Combines the values of a list of child getters with one arithmetic operation. Each
 * GetValueInternal overload wraps its arguments in a lambda and passes it to Calculate, so the
 * same fold works in whichever context the value is read. Calculate returns 0 for a missing or
 * empty operand list or an unknown operation. Null operands are skipped, except that Sub, Div, Min
 * and Max return 0 when the first operand is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OperationGetter : AbstractGetter
{
    public Operation operation;

    /// <summary>
    /// SerializeReference lets the list hold different getter subclasses, including nested
    /// OperationGetters, so expressions can form trees.
    /// </summary>
    [SerializeReference]
    public List<AbstractGetter> operands = new List<AbstractGetter>();

    protected override int GetValueInternal(ActionExecutionContext ctx)
    {
        // The lambda captures ctx, so every operand is read with the same context.
        return Calculate(g => g.GetValue(ctx));
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeBattleUnit unitTarget)
    {
        return Calculate(g => g.GetValue(ctx, unitTarget));
    }

    protected override int GetValueInternal(ActionExecutionContext ctx, RuntimeCard cardTarget)
    {
        return Calculate(g => g.GetValue(ctx, cardTarget));
    }

    protected override int GetValueInternal(RunData runData)
    {
        return Calculate(g => g.GetValue(runData));
    }

    protected override int GetValueInternal(RuntimeCard selfCard)
    {
        return Calculate(g => g.GetValue(selfCard));
    }

    protected override int GetValueInternal(RuntimeCard selfCard, BattleManager battleManager)
    {
        return Calculate(g => g.GetValue(selfCard, battleManager));
    }

    private int Calculate(Func<AbstractGetter, int> getValue)
    {
        if (operands == null || operands.Count == 0)
        {
            return 0;
        }

        return operation switch
        {
            Operation.Add => CalculateAdd(getValue),
            Operation.Sub => CalculateSub(getValue),
            Operation.Mul => CalculateMul(getValue),
            Operation.Div => CalculateDiv(getValue),
            Operation.Min => CalculateMin(getValue),
            Operation.Max => CalculateMax(getValue),
            _ => 0
        };
    }

    private int CalculateAdd(Func<AbstractGetter, int> getValue)
    {
        // Starts at zero, so skipped null operands add nothing.
        int result = 0;
        foreach (AbstractGetter op in operands)
        {
            if (op == null) continue;
            result += getValue(op);
        }
        return result;
    }

    private int CalculateSub(Func<AbstractGetter, int> getValue)
    {
        if (operands.Count == 0 || operands[0] == null)
        {
            return 0;
        }
        // The first operand is the value subtracted from; e.g. operands 10, 3, 2 give 10 - 3 - 2 =
        // 5.
        int result = getValue(operands[0]);
        for (int i = 1; i < operands.Count; i++)
        {
            if (operands[i] == null) continue;
            result -= getValue(operands[i]);
        }
        return result;
    }

    private int CalculateMul(Func<AbstractGetter, int> getValue)
    {
        // Starts at 1, so if every operand is null the result is 1.
        int result = 1;
        foreach (AbstractGetter op in operands)
        {
            if (op == null) continue;
            result *= getValue(op);
        }
        return result;
    }

    private int CalculateDiv(Func<AbstractGetter, int> getValue)
    {
        if (operands.Count == 0 || operands[0] == null)
        {
            return 0;
        }
        // Divides left to right with integer division, which truncates toward zero; e.g. 20, 3, 2
        // gives 20 / 3 = 6, then 6 / 2 = 3.
        int result = getValue(operands[0]);
        for (int i = 1; i < operands.Count; i++)
        {
            if (operands[i] == null) continue;
            int divisor = getValue(operands[i]);
            // A zero divisor makes the whole result 0 instead of throwing.
            if (divisor == 0)
            {
                return 0;
            }
            result /= divisor;
        }
        return result;
    }

    private int CalculateMin(Func<AbstractGetter, int> getValue)
    {
        if (operands.Count == 0 || operands[0] == null)
        {
            return 0;
        }
        // Starts from the first operand and keeps the smaller of each later one; e.g. 4, null, 7,
        // 2 gives 2.
        int result = getValue(operands[0]);
        for (int i = 1; i < operands.Count; i++)
        {
            if (operands[i] == null) continue;
            result = Math.Min(result, getValue(operands[i]));
        }
        return result;
    }

    private int CalculateMax(Func<AbstractGetter, int> getValue)
    {
        if (operands.Count == 0 || operands[0] == null)
        {
            return 0;
        }
        // Same fold as Min, keeping the larger value; e.g. 4, null, 7, 2 gives 7.
        int result = getValue(operands[0]);
        for (int i = 1; i < operands.Count; i++)
        {
            if (operands[i] == null) continue;
            result = Math.Max(result, getValue(operands[i]));
        }
        return result;
    }
}
