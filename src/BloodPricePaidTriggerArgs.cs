/// <summary>
/// Payload naming the blood price just paid.
/// </summary>
public class BloodPricePaidTriggerArgs
{
    public int amount;

    public BloodPricePaidTriggerArgs(int amount)
    {
        this.amount = amount;
    }
}
