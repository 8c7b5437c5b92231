using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public RuntimeBattleUnit unit;
    public int actionCounter;

    public int activeBranchIndex;
    public int turnsTaken;

    public IntentionData CurrentIntention { get; private set; }

    /// <summary>
    /// An out-of-range branch index falls back to branch 0; an empty branch list makes this throw.
    /// </summary>
    public BehaviourBranch GetActiveBranch()
    {
        List<BehaviourBranch> branches = unit.template.behaviourBranches;
        if (activeBranchIndex >= 0 && activeBranchIndex < branches.Count)
            return branches[activeBranchIndex];
        return branches[0];
    }

    public void Initialize()
    {
        // The branch is chosen before the counter reset, so the first intent comes from the first
        // action of that branch.
        activeBranchIndex = EvaluateBranch();
        actionCounter = 0;

        UpdateIntention();
    }

    public void RefreshIntention()
    {
        UpdateIntention();
    }

    /// <summary>
    /// Processes start-of-turn state (shield loss, turn-start triggers, sleep tick) and returns
    /// whether the enemy is skipping its turn.
    /// Mutates state — caller must ensure this is only invoked at actual resolve-time,
    /// not during preview paths. Treat the result as single-use.
    /// </summary>
    public bool BeginTurn()
    {
        // Shield is lost before turn-start triggers run, so those triggers see the shield already
        // gone.
        unit.LoseShield();
        UnitTriggers.Inject(unit.TurnStartingTrigger, new TurnStartingTriggerArgs(turnsTaken + 1));

        Status sleepStatus = unit.FindStatusByName("Sleep");
        if (sleepStatus != null)
        {
            // Sleep drops by one stack each skipped turn.
            unit.ReduceStatus(sleepStatus, 1);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the action list, targeting slots and calculators for the enemy's current intent.
    /// An out-of-range action counter is reset to zero first.
    /// </summary>
    public (List<AbstractAction> actions, TargetingSlots slots, CalculatorSlots calculators) GetTurnResolveInfo()
    {
        BehaviourBranch branch = GetActiveBranch();
        // The counter is corrected in place, so this call can change state.
        if (actionCounter >= branch.actions.Count) actionCounter = 0;
        return (branch.actions[actionCounter].actions, unit.template.targetingSlots, unit.template.calculatorSlots);
    }

    /// <summary>
    /// Pairs with BeginTurn(). Runs end-of-turn triggers and, if the enemy is still alive,
    /// advances the action counter, recomputes the branch, and refreshes intention.
    /// Skipped turns should call this with advanceActionCounter=false so the same
    /// move repeats next turn.
    /// </summary>
    public void EndTurn(bool advanceActionCounter = true)
    {
        UnitTriggers.Inject(unit.TurnEndingTrigger, new TurnEndingTriggerArgs());

        // Bail if the enemy died during this turn's actions
        if (unit.currentBlood <= 0)
            return;

        // The turn count goes up even on skipped turns.
        turnsTaken++;

        if (advanceActionCounter)
        {
            actionCounter++;
            BehaviourBranch branch = GetActiveBranch();
            // The counter wraps to 0 after the last action, so the branch's action list repeats in
            // a cycle.
            if (actionCounter >= branch.actions.Count)
                actionCounter = 0;
        }

        int newBranch = EvaluateBranch();
        // Changing branch starts the new branch from its first action.
        if (newBranch != activeBranchIndex)
        {
            activeBranchIndex = newBranch;
            actionCounter = 0;
        }

        UpdateIntention();
    }

    public void PerformTurn()
    {
        if (BeginTurn())
        {
            // Skip — front-end already shows the skip intention; just rebuild branch/intent
            EndTurn(advanceActionCounter: false);
            return;
        }

        // Hooks such as Echo may raise DoTimes: the action repeats, the turn begins and ends once.
        var performing = new PerformingEnemyActionTriggerArgs(1);
        UnitTriggers.Inject(unit.PerformingEnemyActionTrigger, performing);
        var (actions, slots, calculators) = GetTurnResolveInfo();
        for (int i = 0; i < performing.DoTimes; i++)
            unit.unitManager.Resolve(unit, actions, slots, calculators, null, null);
        EndTurn(true);
    }

    /// <summary>
    /// Picks the first branch whose condition is null or nonzero; if none matches, the last branch
    /// is used.
    /// </summary>
    private int EvaluateBranch()
    {
        ErrorContext.Log("EvaluateBranch: " + this.unit.template.guid);
        List<BehaviourBranch> branches = unit.template.behaviourBranches;
        for (int i = 0; i < branches.Count; i++)
        {
            BoolGetter condition = branches[i].condition;
            if (condition == null)
                return i;

            // A preview context is used so that evaluating the condition does not apply actions.
            var ctx = ActionExecutionContext.CreateForPreview(unit, unit.template.targetingSlots, unit.template.calculatorSlots);
            if (condition.GetValue(ctx, unit) != 0)
                return i;
        }

        // With no branches this returns -1, and GetActiveBranch then throws.
        return branches.Count - 1;
    }

    private void UpdateIntention()
    {
        // Sleep always shows the skip intent, whatever the planned action.
        Status sleepStatus = unit.FindStatusByName("Sleep");
        if (sleepStatus != null)
        {
            CurrentIntention = IntentionData.Skip;
            unit.view.UpdateIntention();
            return;
        }

        BehaviourBranch branch = GetActiveBranch();
        // An out-of-range counter leaves the previous intent in place.
        if (actionCounter < 0 || actionCounter >= branch.actions.Count)
            return;

        List<AbstractAction> actions = branch.actions[actionCounter].actions;
        CurrentIntention = IntentionData.Analyze(actions, unit);
        unit.view.UpdateIntention();
    }
}
