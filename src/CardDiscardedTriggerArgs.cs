/// <summary>
/// Carries the RuntimeCard that was discarded to trigger handlers.
/// </summary>
public class CardDiscardedTriggerArgs {
    public RuntimeCard card;
    public CardDiscardedTriggerArgs(RuntimeCard card) {
        this.card = card;
    }
}
