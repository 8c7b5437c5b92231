/*
 * Turns %key% references in description text into bold, colour-tagged rich text. Process
 * substitutes values from a supplied dictionary, and Strip replaces every reference with a
 * highlighted "#". ProcessCardVars resolves card references: %var1% to %var5% read the card's
 * calculator slots. %damageN%, %shieldN%, %healN% and %repeatsN% find the Nth matching action in
 * the card's nested action lists and evaluate its getter, applying the caster's modifiers when a
 * caster is given. Formula tooltips gathered along the way are returned with the text, and colours
 * come from the shared UI effects config.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Entities.GenericActions;
using Entities.UnitActions;
using UnityEngine;

public static class DescriptionRefStringProcessor
{
    /// <summary>
    /// Captures the text between two percent signs and needs at least one non-percent character, so
    /// "Deal %damage1% now" yields the key damage1 and "%%" is not a reference.
    /// </summary>
    static readonly Regex RefStringPattern = new Regex(@"%([^%]+)%", RegexOptions.Compiled);
    /// <summary>
    /// These patterns test a captured key: the digits give a 1-based index and an optional .else
    /// suffix picks a conditional getter's false branch, so damage2.else means the second damage
    /// action, else branch.
    /// </summary>
    static readonly Regex DamagePattern = new Regex(@"^damage(\d+)(\.else)?$", RegexOptions.Compiled);
    static readonly Regex ShieldPattern = new Regex(@"^shield(\d+)(\.else)?$", RegexOptions.Compiled);
    static readonly Regex HealPattern = new Regex(@"^heal(\d+)(\.else)?$", RegexOptions.Compiled);
    static readonly Regex RepeatsPattern = new Regex(@"^repeats(\d+)(\.else)?$", RegexOptions.Compiled);

    /// <summary>
    /// Being a property, it is read again on every wrap, so colours follow the shared config at the
    /// time of the call.
    /// </summary>
    static UIEffectsConfig UIEffects => SharedConfig.Instance.UIEffects;

    /// <summary>
    /// Processes a description string, replacing all %refString% patterns
    /// with the given string values wrapped in color tags.
    /// </summary>
    public static string Process(string description, Dictionary<string, string> refStrings)
    {
        // Empty text, a null dictionary or an empty dictionary returns the description unchanged,
        // with nothing wrapped.
        if (string.IsNullOrEmpty(description) || refStrings == null || refStrings.Count == 0)
            return description;

        return RefStringPattern.Replace(description, match =>
        {
            var refKey = match.Groups[1].Value;

            // Found values get the general modified-value colour, and keys absent from the
            // dictionary keep their original %key% text.
            if (refStrings.TryGetValue(refKey, out string refString))
            {
                return WrapGeneral(refString);
            }

            return match.Value; // Leave as-is if key not found
        });
    }

    /// <summary>
    /// Replaces all %ref% patterns in the string with a highlighted placeholder without resolving them.
    /// </summary>
    public static string Strip(string description)
    {
        if (string.IsNullOrEmpty(description))
            return description;
        // Every reference, known or not, becomes the same bold "#" in the modified-value colour,
        // so no values are needed.
        return RefStringPattern.Replace(description, WrapGeneral("#"));
    }

    /// <summary>
    /// Resolves card-aware %varN%, %damageN%, %shieldN%, %healN%, %repeatsN% patterns in a description.
    /// </summary>
    public static CardVarResult ProcessCardVars(string description, RuntimeCard runtimeCard, RuntimeBattleUnit caster = null)
    {
        // The tooltip list is created up front, so callers get an empty list rather than null even
        // for empty text.
        var result = new CardVarResult { VarTooltips = new List<ITooltipContent>() };

        if (string.IsNullOrEmpty(description))
        {
            result.Text = description;
            return result;
        }

        // Templates supply the actions and calculator slots, while getters are evaluated against
        // the runtime card itself.
        var card = runtimeCard.EffectiveTemplate;
        var tooltips = result.VarTooltips;

        // Only build preview context when caster is available
        ActionExecutionContext previewCtx = null;
        // Without a caster there is no preview context and no modifier step, so damage, shield,
        // heal and repeats values come out as plain, uncoloured raw numbers.
        if (caster != null)
        {
            previewCtx = ActionExecutionContext.CreateForPreview(
                caster, card.targetingSlots, card.calculatorSlots);
        }

        result.Text = RefStringPattern.Replace(description, match =>
        {
            var key = match.Groups[1].Value;

            // handles varN
            CalculatorSlot? calcSlot;
            // Only var1 to var5 map to slots; any other key, such as var6 or damage with no
            // digits, falls through the later patterns and, matching none, is left as written.
            switch (key)
            {
                case "var1": calcSlot = CalculatorSlot.Var1; break;
                case "var2": calcSlot = CalculatorSlot.Var2; break;
                case "var3": calcSlot = CalculatorSlot.Var3; break;
                case "var4": calcSlot = CalculatorSlot.Var4; break;
                case "var5": calcSlot = CalculatorSlot.Var5; break;
                default: calcSlot = null; break;
            }

            // When the card has no calculator slots, var keys also fall through and stay as
            // written.
            if (calcSlot.HasValue && card.calculatorSlots != null)
            {
                var getter = card.calculatorSlots.GetGetter(calcSlot.Value);
                // A slot with no getter leaves the original %varN% text in place.
                if (getter == null)
                    return match.Value;

                // With a caster the getter also receives the caster's battle manager; otherwise it
                // is evaluated from the card alone.
                int val = caster != null
                    ? getter.GetValue(runtimeCard, caster.unitManager.battleManager)
                    : getter.GetValue(runtimeCard);
                var valStr = val.ToString();

                // Each occurrence with a non-empty formula adds its own tooltip, so a slot
                // referenced twice yields two entries, in text order.
                var formula = card.calculatorSlots.GetFormula(calcSlot.Value);
                if (!string.IsNullOrEmpty(formula))
                    tooltips.Add(new TextTooltipContent(valStr, formula));

                // Var values are always coloured, unlike action values, which are coloured only
                // when the caster's modifiers change them.
                return WrapGeneral(valStr);
            }

            // damageN / shieldN / healN / repeatsN
            var damageMatch = DamagePattern.Match(key);
            if (damageMatch.Success)
            {
                // Converts the 1-based index to 0-based; damage0 becomes -1, which never equals
                // the search counter, so it resolves to "?".
                int n = int.Parse(damageMatch.Groups[1].Value) - 1;
                bool isElse = damageMatch.Groups[2].Success;
                return ResolveDamageRefString(
                    card, runtimeCard, caster, previewCtx, n, tooltips, isElse);
            }

            var shieldMatch = ShieldPattern.Match(key);
            if (shieldMatch.Success)
            {
                int n = int.Parse(shieldMatch.Groups[1].Value) - 1;
                bool isElse = shieldMatch.Groups[2].Success;
                var action = FindNthAction<GainShieldAction>(card.Actions, n);
                // When there is no Nth shield action, the result is a question mark in the shield
                // colour rather than the original text.
                if (action == null)
                    return WrapShield("?");
                return ResolveValueRefString(
                    action.amount, card, runtimeCard, caster, previewCtx, tooltips,
                    UnitModifierCalculator.CalculateShieldGained, WrapShield,
                    isElseBranch: isElse);
            }

            var healMatch = HealPattern.Match(key);
            if (healMatch.Success)
            {
                int n = int.Parse(healMatch.Groups[1].Value) - 1;
                bool isElse = healMatch.Groups[2].Success;
                var action = FindNthAction<HealAction>(card.Actions, n);
                if (action == null)
                    return WrapHeal("?");
                return ResolveValueRefString(
                    action.amount, card, runtimeCard, caster, previewCtx, tooltips,
                    UnitModifierCalculator.CalculateHealDealt, WrapHeal,
                    isElseBranch: isElse);
            }

            var repeatsMatch = RepeatsPattern.Match(key);
            if (repeatsMatch.Success)
            {
                int n = int.Parse(repeatsMatch.Groups[1].Value) - 1;
                bool isElse = repeatsMatch.Groups[2].Success;
                // The Nth RepeatAction is found with the same nesting rules, so a RepeatAction
                // inside another counts after the outer one; its repeats getter supplies the
                // value.
                var action = FindNthAction<RepeatAction>(card.Actions, n);
                if (action == null)
                    return WrapGeneral("?");
                return ResolveValueRefString(
                    action.repeats, card, runtimeCard, caster, previewCtx, tooltips,
                    UnitModifierCalculator.CalculateRepeat, WrapGeneral,
                    isElseBranch: isElse);
            }

            // unknown pattern
            return match.Value;
        });

        return result;
    }

    // ── helper: damage resolution ──

    static string ResolveDamageRefString(
        Card card, RuntimeCard runtimeCard, RuntimeBattleUnit caster,
        ActionExecutionContext previewCtx, int index, List<ITooltipContent> tooltips,
        bool isElse)
    {
        int count = 0;
        // The counter starts at 0 and is advanced by the recursive search as it walks nested
        // action lists.
        var action = FindNthDamageAction(card.Actions, index, ref count);
        if (action == null)
            return WrapDamage("?");
        // A null amount becomes a question mark in the damage colour; the damage modifier is
        // called with null as its third argument.
        return ResolveValueRefString(
            (action as DealDamageAction)?.amount,
            card, runtimeCard, caster, previewCtx, tooltips,
            (val, unit, ctx) => UnitModifierCalculator.CalculateDamageDealt(val, unit, null, ctx),
            WrapDamage, isElseBranch: isElse);
    }

    /// <summary>
    /// Depth-first search in list order that counts DealDamageAction instances. The counter is
    /// shared by reference across recursion, so numbering continues through nested lists. Example:
    /// [damage A, RepeatAction{damage B}, damage C] numbers A as 0, B as 1 and C as 2. A damage
    /// action inside a repeat counts once, however many times it repeats.
    /// </summary>
    static ActionOnUnits FindNthDamageAction(
        List<AbstractAction> actions, int n, ref int count)
    {
        if (actions == null)
            return null;
        foreach (var action in actions)
        {
            if (action is DealDamageAction)
            {
                if (count == n)
                    return (ActionOnUnits)action;
                count++;
            }

            // Only these four container types are entered; damage actions nested in any other type
            // are never counted.
            ActionOnUnits inner = null;
            if (action is RepeatAction rep)
                inner = FindNthDamageAction(rep.actions, n, ref count);
            else if (action is RepeatActionsIfEnemyDied riD)
                inner = FindNthDamageAction(riD.actions, n, ref count);
            else if (action is RepeatActionsUntilEnemyDies ruD)
                inner = FindNthDamageAction(ruD.actions, n, ref count);
            else if (action is IfActionDamagedBloodAction ifBlood)
            {
                // The blood-conditional's own action is checked and counted before its
                // then-actions.
                if (ifBlood.action is DealDamageAction && count == n)
                    return ifBlood.action;
                if (ifBlood.action is DealDamageAction)
                    count++;
                inner = FindNthDamageAction(ifBlood.thenActions, n, ref count);
            }

            // Stops at the first hit; otherwise the walk goes on to the next sibling, keeping the
            // advanced counter.
            if (inner != null)
                return inner;
        }

        return null;
    }

    // ── helper: value resolution ──

    static string ResolveValueRefString(
        AbstractGetter getter,
        Card card, RuntimeCard runtimeCard, RuntimeBattleUnit caster,
        ActionExecutionContext previewCtx, List<ITooltipContent> tooltips,
        System.Func<int, RuntimeBattleUnit, ActionExecutionContext, int> applyModifier,
        System.Func<string, string> wrapModified,
        bool isElseBranch = false)
    {
        // A null getter yields a question mark in the caller's colour.
        if (getter == null)
            return wrapModified("?");

        AbstractGetter effectiveGetter = getter;

        // If getter is a VarSlotGetter, resolve through calculatorSlots
        if (getter is VarSlotGetter varSlotGetter && card.calculatorSlots != null)
        {
            // A slot reference resolves to the slot's getter, falling back to the VarSlotGetter
            // itself when the slot has none.
            effectiveGetter = card.calculatorSlots.GetGetter(varSlotGetter.slot) ?? getter;
        }

        // If conditional, pick branch
        if (effectiveGetter is ConditionalGetter conditional)
        {
            // Only one conditional level is unwrapped: .else takes the false value, and anything
            // else takes the true value.
            effectiveGetter = isElseBranch ? conditional.falseValue : conditional.trueValue;
        }

        // Catches a conditional branch left null.
        if (effectiveGetter == null)
            return wrapModified("?");

        // Compute raw value
        int rawValue = caster != null
            ? effectiveGetter.GetValue(runtimeCard, caster.unitManager.battleManager)
            : effectiveGetter.GetValue(runtimeCard);

        // Compute player modifier value (always shown)
        int finalValue = caster != null
            ? applyModifier(rawValue, caster, previewCtx)
            : rawValue;

        // Example: a raw 6 raised to 8 by the caster's modifiers returns 8 wrapped in the colour,
        // while a raw 6 left at 6 returns a plain 6.
        bool isModifiedByPlayer = caster != null && finalValue != rawValue;
        string finalValueStr = finalValue.ToString();

        // If getter is VarSlotGetter and calculatorSlots exist, add formula tooltip
        if (getter is VarSlotGetter vsg && card.calculatorSlots != null)
        {
            // The tooltip depends on the original getter, not the resolved one, and pairs the
            // modified final value with the slot's formula.
            var formula = card.calculatorSlots.GetFormula(vsg.slot);
            if (!string.IsNullOrEmpty(formula))
                tooltips.Add(new TextTooltipContent(finalValueStr, formula));
        }

        if (!isModifiedByPlayer)
            return finalValueStr;

        return wrapModified(finalValueStr);
    }

    // ── helper: find Nth action of a type ──

    static T FindNthAction<T>(List<AbstractAction> actions, int n) where T : AbstractAction
    {
        // Each call gets a fresh counter, so every reference is numbered from the start of the
        // card's action list.
        int count = 0;
        return FindNthActionRecursive<T>(actions, n, ref count);
    }

    /// <summary>
    /// Same walk as FindNthDamageAction, but for any action type. A container that itself matches T
    /// is counted first and then still searched, so outer matches come before inner ones.
    /// </summary>
    static T FindNthActionRecursive<T>(List<AbstractAction> actions, int n, ref int count) where T : AbstractAction
    {
        if (actions == null)
            return null;
        foreach (var action in actions)
        {
            if (action is T match)
            {
                if (count == n)
                    return match;
                count++;
            }

            T inner = null;
            if (action is RepeatAction rep)
                inner = FindNthActionRecursive<T>(rep.actions, n, ref count);
            else if (action is RepeatActionsIfEnemyDied riD)
                inner = FindNthActionRecursive<T>(riD.actions, n, ref count);
            else if (action is RepeatActionsUntilEnemyDies ruD)
                inner = FindNthActionRecursive<T>(ruD.actions, n, ref count);
            else if (action is IfActionDamagedBloodAction ifBlood)
            {
                // The blood-conditional's wrapped action is checked before its then-actions and
                // takes up an index when it matches T.
                if (ifBlood.action is T innerMatch)
                {
                    if (count == n)
                        return innerMatch;
                    count++;
                }
                inner = FindNthActionRecursive<T>(ifBlood.thenActions, n, ref count);
            }

            if (inner != null)
                return inner;
        }

        return null;
    }

    /// <summary>
    /// Var values, repeats values, dictionary values and placeholders use the general colour;
    /// damage, shield and heal each use their own config colour.
    /// </summary>
    static string WrapGeneral(string text) => Wrap(text, UIEffects.ModifiedValueColor);
    static string WrapDamage(string text) => Wrap(text, UIEffects.DamageValueColor);
    static string WrapShield(string text) => Wrap(text, UIEffects.ShieldValueColor);
    static string WrapHeal(string text) => Wrap(text, UIEffects.HealValueColor);

    static string Wrap(string text, Color color)
    {
        // ToHtmlStringRGB gives six hex digits with no alpha, so the colour's transparency is
        // dropped.
        var hex = ColorUtility.ToHtmlStringRGB(color);
        return $"<b><color=#{hex}>{text}</color></b>";
    }

    /// <summary>
    /// Holds the result of ProcessCardVars: the resolved text and its formula tooltips, in the
    /// order their references appear.
    /// </summary>
    public struct CardVarResult
    {
        public string Text;
        public List<ITooltipContent> VarTooltips;
    }
}
