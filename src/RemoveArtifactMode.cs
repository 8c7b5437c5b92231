/// <summary>
/// Artifact removal modes, with Direct at zero, so an unset field reads as Direct.
/// </summary>
public enum RemoveArtifactMode
{
    Direct,
    FromVar,
    Random
}
