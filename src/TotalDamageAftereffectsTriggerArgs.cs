/// <summary>
/// Carries the attacker, the target and the blood and shield damage dealt. The two damage amounts
/// are readonly once constructed.
/// </summary>
public class TotalDamageAftereffectsTriggerArgs {
    public RuntimeBattleUnit attacker;
    public RuntimeBattleUnit target;
    public readonly int bloodDamage;
    public readonly int shieldDamage;
    /// <summary>
    /// The target comes last in the parameters, after both damage amounts.
    /// </summary>
    public TotalDamageAftereffectsTriggerArgs(RuntimeBattleUnit attacker, int bloodDamage, int shieldDamage, RuntimeBattleUnit target) {
        this.attacker = attacker;
        this.bloodDamage = bloodDamage;
        this.shieldDamage = shieldDamage;
        this.target = target;
    }
}
