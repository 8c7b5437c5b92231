/// <summary>
/// An empty payload: handlers learn only that the trigger fired.
/// </summary>
public class EndBattleTriggerArgs {
    public EndBattleTriggerArgs() {
    }
}
