using System;
using UnityEngine;

[Serializable]
public class SetDrawOrderSetup : AbstractBattleSetup
{
    public Card[] drawOrder;

    public override void Setup(TutorialHooks hooks, RunData runData)
    {
        var battleManager = UnityEngine.Object.FindFirstObjectByType<BattleManager>();
        if (battleManager != null)
        {
            ApplyDrawOrder(battleManager.cardManager);
        }
        else
        {
            // When the battle is not built yet, the order is deferred to the setup hook, replacing
            // any callback already assigned there.
            hooks.onBattleSetup = ApplyDrawOrder;
        }
    }

    void ApplyDrawOrder(BattleCardManager cardManager)
    {
        var pile = cardManager.drawPile;

        // Remove cards in drawOrder from the pile (first occurrence each)
        var removed = new CardView[drawOrder.Length];
        for (int i = 0; i < drawOrder.Length; i++)
            removed[i] = pile.PopFirstMatching(c => c == drawOrder[i]);

        // Shuffle remaining cards
        pile.Shuffle(RNGManager.Instance.Battle);

        // Add cards to the end in reverse, so the first element ends up at the end (drawn first)
        for (int i = drawOrder.Length - 1; i >= 0; i--)
            pile.Add(removed[i]);
    }
}
