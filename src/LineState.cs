/// <summary>
/// Four line states that match NodeState's members in both name and numeric value.
/// </summary>
public enum LineState
{
    Unavailable,
    Visited,
    Available,
    Potential
}
