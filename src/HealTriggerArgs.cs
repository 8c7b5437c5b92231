/*
 * Wraps a heal amount as one public integer set by the constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealTriggerArgs
{
    public int amount;

    public HealTriggerArgs(int amount)
    {
        this.amount = amount;
    }
}
