/// <summary>
/// Works out which runtime cards a card action should affect.
/// </summary>
public interface ICardTargetingStrategy
{
    RuntimeCard[] CalculateTargets(ActionExecutionContext ctx);
}
