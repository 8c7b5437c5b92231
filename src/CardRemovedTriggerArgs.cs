/// <summary>
/// Carries the removed RuntimeCard to trigger handlers in a public field.
/// </summary>
public class CardRemovedTriggerArgs
{
    public RuntimeCard card;
    public CardRemovedTriggerArgs(RuntimeCard card)
    {
        this.card = card;
    }
}
