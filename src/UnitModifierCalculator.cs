/*
 * Applies a unit's modifier lists to a base number. Each list sums its add values and multiplies
 * its mult values, giving floor((base + sum) * product). Damage goes through the attacker's dealt
 * modifiers and then the target's taken modifiers, flooring after each stage. With no unit, the
 * base value is returned unchanged.
 */
using System;

public static class UnitModifierCalculator
{
    public static int CalculateDamageDealt(int baseValue, RuntimeBattleUnit attacker, RuntimeBattleUnit target, ActionExecutionContext ctx = null)
    {
        if (attacker == null)
        {
            return baseValue;
        }

        // Nullify flags count only when no context is passed; with a context they are ignored
        // here.
        bool previewOnly = ctx == null;
        int addSum = 0;
        float multProduct = 1f;
        bool attackerNullify = false;

        foreach (var mod in attacker.damageDealtModifiers)
        {
            if (mod.addValue != null) addSum += mod.addValue.GetValue(ctx, attacker);
            multProduct *= mod.multValue;
            if (previewOnly && mod.nullifyValue) attackerNullify = true;
        }

        if (attackerNullify) return 0;

        // Adds apply before multipliers: base 7 with +3 and x1.5 gives floor(15) = 15. Nothing
        // clamps the result, so negative adds can make it negative.
        int modifiedAttack = (int)Math.Floor((baseValue + addSum) * multProduct);
        
        // With no target, the value after the attacker's modifiers alone is returned.
        if (target == null)
        {
            return modifiedAttack;
        }

        int targetAddSum = 0;
        float targetMultProduct = 1f;
        bool targetNullify = false;

        foreach (var mod in target.damageTakenModifiers)
        {
            if (mod.addValue != null) targetAddSum += mod.addValue.GetValue(ctx, target);
            targetMultProduct *= mod.multValue;
            // A target's nullify applies only in preview, and only when the attacker is not
            // undeniable.
            if (previewOnly && mod.nullifyValue && !attacker.undeniable) targetNullify = true;
        }

        if (targetNullify) return 0;

        // Example: an attack of 15 against a target with -2 and x0.5 gives floor(6.5) = 6.
        return (int)Math.Floor((modifiedAttack + targetAddSum) * targetMultProduct);
    }

    public static int CalculateHealDealt(int baseValue, RuntimeBattleUnit caster, ActionExecutionContext ctx = null)
    {
        if (caster == null)
        {
            return baseValue;
        }

        int addSum = 0;
        float multProduct = 1f;

        foreach (var mod in caster.healDealtModifiers)
        {
            if (mod.addValue != null) addSum += mod.addValue.GetValue(ctx, caster);
            multProduct *= mod.multValue;
        }

        return (int)Math.Floor((baseValue + addSum) * multProduct);
    }

    public static int CalculateShieldGained(int baseValue, RuntimeBattleUnit target, ActionExecutionContext ctx = null)
    {
        if (target == null)
        {
            return baseValue;
        }

        int addSum = 0;
        float multProduct = 1f;

        foreach (var mod in target.shieldGainedModifiers)
        {
            if (mod.addValue != null) addSum += mod.addValue.GetValue(ctx, target);
            multProduct *= mod.multValue;
        }

        return (int)Math.Floor((baseValue + addSum) * multProduct);
    }

    /// <summary>
    /// Repeat counts use the same formula on the caster's repeat modifiers; for example, base 1
    /// with x2 gives 2.
    /// </summary>
    public static int CalculateRepeat(int baseValue, RuntimeBattleUnit caster, ActionExecutionContext ctx = null)
    {
        if (caster == null)
        {
            return baseValue;
        }

        int addSum = 0;
        float multProduct = 1f;

        foreach (var mod in caster.repeatModifiers)
        {
            if (mod.addValue != null) addSum += mod.addValue.GetValue(ctx, caster);
            multProduct *= mod.multValue;
        }

        return (int)Math.Floor((baseValue + addSum) * multProduct);
    }
}
