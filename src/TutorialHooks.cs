using System;

/// <summary>
/// Optional callbacks the tutorial supplies for battle setup.
/// </summary>
public class TutorialHooks
{
    /// <summary>
    /// May be null; callers must check before invoking.
    /// </summary>
    public Action<BattleCardManager> onBattleSetup;
}
