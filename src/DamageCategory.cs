/// <summary>
/// Categories of damage origin, used to attribute damage sources.
/// </summary>
public enum DamageCategory
{
    Unknown,
    EnemyAttack,
    Status,
    Artifact,
    BloodPrice,
    SelfDamage,
}
