/// <summary>
/// Describes a blood loss by its unit, its amount and the run data.
/// </summary>
public class LosingBloodTriggerArgs {
    public RuntimeBattleUnit unit;
    public int amount;
    public RunData runData;

    public LosingBloodTriggerArgs(RuntimeBattleUnit unit, int amount, RunData runData) {
        this.unit = unit;
        this.amount = amount;
        this.runData = runData;
    }

    /// <summary>
    /// A null unit is treated as the player, so this returns true.
    /// </summary>
    public bool IsPlayerLoss(BattleUnitManager unitManager) {
        return unit == null || unit == unitManager.player;
    }
}
