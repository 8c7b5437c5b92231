/*
 * Battle setup step that writes a configured draw amount, default 1, into run data.
 */
using System;

[Serializable]
public class SetDrawAmountSetup : AbstractBattleSetup
{
    public int drawAmount = 1;

    public override void Setup(TutorialHooks hooks, RunData runData)
    {
        runData.drawAmount = drawAmount;
    }
}
