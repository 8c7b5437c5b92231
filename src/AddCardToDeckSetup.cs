/*
 * Battle setup step that adds one configured card to the run's data.
 */
using System;
using UnityEngine;

[Serializable]
public class AddCardToDeckSetup : AbstractBattleSetup
{
    public Card card;

    public override void Setup(TutorialHooks hooks, RunData runData)
    {
        runData.AddCard(card);
    }
}
