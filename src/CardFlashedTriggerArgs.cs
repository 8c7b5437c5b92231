/// <summary>
/// Carries the flashed RuntimeCard to handlers in a readonly field.
/// </summary>
public class CardFlashedTriggerArgs
{
    public readonly RuntimeCard Card;

    public CardFlashedTriggerArgs(RuntimeCard card)
    {
        this.Card = card;
    }
}
