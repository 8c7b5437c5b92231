/*
 * Wraps a shield-gain amount as one public integer set by the constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public class GainingShieldTriggerArgs
{
    public int amount;

    public GainingShieldTriggerArgs(int amount)
    {
        this.amount = amount;
    }
}
