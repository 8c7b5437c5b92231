/// <summary>
/// Intent kinds an enemy can show, from attack to dying.
/// </summary>
public enum EnemyIntentionKind
{
    Attack,
    Shield,
    Buff,
    Debuff,
    Special,
    Skip,
    Heal,
    Kill,
    Flee,
    Die,
}
