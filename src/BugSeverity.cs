/// <summary>
/// Bug report severity levels, ordered from critical to minor.
/// </summary>
public enum BugSeverity
{
    Critical,
    Normal,
    Minor,
}
