/// <summary>
/// Carries the CardView of a newly created card to trigger handlers.
/// </summary>
public class CardCreatedTriggerArgs {
    public CardView cardView;
    public CardCreatedTriggerArgs(CardView cardView) {
        this.cardView = cardView;
    }
}
