/// <summary>
/// An enemy's shown intent, made up of a primary and a secondary kind.
/// </summary>
public struct EnemyIntention
{
    public EnemyIntentionKind primary;
    public EnemyIntentionKind secondary;
}
