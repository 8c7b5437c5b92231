/*
 * Passes run data and a revisit flag to shop-entry handlers.
 */
using System.Collections.Generic;

public class EnteringShopTriggerArgs {
    public RunData runData;
    public bool isRevisit;
    /// <summary>
    /// The constructor does not set this, so it starts as null.
    /// </summary>
    public List<Card> pendingCardReward;

    public EnteringShopTriggerArgs(RunData runData, bool isRevisit) {
        this.runData = runData;
        this.isRevisit = isRevisit;
    }
}
