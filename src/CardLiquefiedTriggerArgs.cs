/// <summary>
/// Carries the liquefied RuntimeCard to trigger handlers in a public field.
/// </summary>
public class CardLiquefiedTriggerArgs
{
    public RuntimeCard card;
    public CardLiquefiedTriggerArgs(RuntimeCard card)
    {
        this.card = card;
    }
}
