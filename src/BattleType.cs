/// <summary>
/// Battle difficulty tiers; a boss battle changes some artifacts' rewards.
/// </summary>
public enum BattleType
{
    Common,
    Elite,
    Boss,
}
