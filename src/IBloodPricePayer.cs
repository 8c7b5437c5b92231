/// <summary>
/// Takes blood prices for cards and reports how much blood can be spent.
/// </summary>
public interface IBloodPricePayer
{
    void Pay(RuntimeBattleUnit playerUnit, int price, string cardName);
    int GetBudget(RuntimeBattleUnit playerUnit);
}
