/// <summary>
/// Strategy that computes the target battle units from an action execution context.
/// </summary>
public interface IUnitTargetingStrategy
{
    RuntimeBattleUnit[] CalculateTargets(ActionExecutionContext ctx);
}
