/*
 * Pays blood prices out of the player's own blood, tagging the loss with a blood-price damage
 * source.
 */
using UnityEngine;

public class BloodPricePayerBlood : IBloodPricePayer
{
    public void Pay(RuntimeBattleUnit playerUnit, int price, string cardName)
    {
        playerUnit.lastDamageSource = new DamageSource(DamageCategory.BloodPrice, cardName);

        playerUnit.ModifyBlood(-price);
    }

    public int GetBudget(RuntimeBattleUnit playerUnit)
    {
        // With the setting off, one blood is held back: 5 blood gives a budget of 4, and 0 gives 0
        // rather than -1.
        if (!PlayerSettingsManager.Instance.Settings.allowDyingFromBloodPrice)
        {
            // Can't cover blood price; reserve 1 blood
            return Mathf.Max(0, playerUnit.currentBlood - 1);
        }
        return playerUnit.currentBlood;
    }
}
