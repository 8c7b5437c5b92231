/// <summary>
/// Exposes a level plus current and base experience values.
/// </summary>
public interface IProgressible
{
    int Level { get; }
    int Experience { get; }
    int BaseExperience { get; }
}
