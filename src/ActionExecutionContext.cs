using System.Linq;

/// <summary>
/// Context available to actions during different execution phases.
/// Contains references to battle state and the selected targets.
/// </summary>
public class ActionExecutionContext
{
    public readonly RuntimeBattleUnit Caster;
    public readonly BattleManager BattleManager;
    public readonly RuntimeBattleUnit[] PlayerSelectedUnitTargets;
    public readonly RuntimeCard[] PlayerSelectedCardTargets;
    public readonly TargetingSlots Slots; // Slots from the source (enemy action, artifact, or card)
    public readonly CalculatorSlots Calculators; // Calculator formulas for CalculatorGetter
    public readonly int[] ContextVars; // Runtime context variables for CalculatorGetter
    public readonly RuntimeCard PlayedCard; // The card being played (null for non-card actions)

    public System.Action OnNewBeat;

    // Convenience accessors through BattleManager
    public BattleUnitManager UnitManager => BattleManager?.unitManager;
    public BattleCardManager CardManager => BattleManager?.cardManager;
    public RunData RunData => BattleManager?.runData;

    private ActionExecutionContext(
        RuntimeBattleUnit caster,
        BattleManager battleManager,
        RuntimeBattleUnit[] playerSelectedUnitTargets,
        RuntimeCard[] playerSelectedCardTargets,
        TargetingSlots slots,
        CalculatorSlots calculators,
        RuntimeCard playedCard = null
    )
    {
        Caster = caster;
        BattleManager = battleManager;
        // Null target arrays become empty so actions can iterate without null checks.
        PlayerSelectedUnitTargets = playerSelectedUnitTargets ?? System.Array.Empty<RuntimeBattleUnit>();
        PlayerSelectedCardTargets = playerSelectedCardTargets ?? System.Array.Empty<RuntimeCard>();
        Slots = slots;
        Calculators = calculators;
        // Runtime state: context variables that can be set by SetContextVarAction
        ContextVars = new int[5]; // ContextVar1-5
        PlayedCard = playedCard;
    }

    /// <summary>
    /// Create a context for battle execution (cards, enemies, artifacts).
    /// </summary>
    public static ActionExecutionContext Create(
        RuntimeBattleUnit caster,
        BattleManager battleManager,
        TargetingSlots slots,
        CalculatorSlots calculators = null,
        RuntimeCard playedCard = null
    )
    {
        // Target arrays are copied now, so later changes to the selection do not affect this
        // execution.
        return new ActionExecutionContext(caster, battleManager,
            battleManager.targeting.selectedUnitTargets.ToArray(), // Snapshot of targets
            battleManager.targeting.selectedCardTargets.Select(cv => cv.runtimeCard).ToArray(), // Snapshot of targets
            slots, calculators, playedCard);
    }

    /// <summary>
    /// Create a minimal context for preview mode.
    /// No player-selected targets are available.
    /// </summary>
    public static ActionExecutionContext CreateForPreview(
        RuntimeBattleUnit caster,
        TargetingSlots slots,
        CalculatorSlots calculators = null
    )
    {
        // Preview has no selected targets; needs the caster's unit manager to reach the battle
        // manager.
        return new ActionExecutionContext(
            caster,
            caster.unitManager.battleManager,
            System.Array.Empty<RuntimeBattleUnit>(),
            System.Array.Empty<RuntimeCard>(),
            slots,
            calculators);
    }
}
