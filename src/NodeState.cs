/// <summary>
/// Node states that share member names and numeric values with LineState.
/// </summary>
public enum NodeState
{
    Unavailable,
    Visited,
    Available,
    Potential
}
