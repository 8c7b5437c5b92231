using System;

/// <summary>
/// Event effect: a battle follows the event. It sets the pending battle in the run; the event
/// window enters it when it closes.
/// </summary>
[Serializable]
public class StartBattleEffect : IEventEffect
{
    public BattleType battleType;
    /// <summary>
    /// Null lets the battle pick a preset for the floor and battle type.
    /// </summary>
    public BattlePreset preset;
    public bool isAmbush;

    public void Execute(EventExecutionContext ctx)
    {
        ctx.runData.pendingBattleType = battleType;
        ctx.runData.pendingBattlePreset = preset;
        ctx.runData.isAmbushBattle = isAmbush;
        ctx.startBattle = true;
    }
}
