/// <summary>
/// Artifact tiers and sources: minor, major, boss, event and class.
/// </summary>
public enum ArtifactType
{
    Minor,
    Major,
    Boss,
    Event,
    Class,
}
