/// <summary>
/// An empty payload: handlers learn only that a shield broke.
/// </summary>
public class ShieldBrokenTriggerArgs {
    public ShieldBrokenTriggerArgs() {
    }
}
