/// <summary>
/// Pairs the unit that gained a status with that Status, for handlers.
/// </summary>
public class GainedStatusTriggerArgs {
    public RuntimeBattleUnit unit;
    public Status status;
    public GainedStatusTriggerArgs(RuntimeBattleUnit unit, Status status) {
        this.unit = unit;
        this.status = status;
    }
}
