/// <summary>
/// Decides whether an event choice can be taken, given the run data.
/// </summary>
public interface IChoiceRequirement
{
    bool CanChoose(RunData runData);
}
