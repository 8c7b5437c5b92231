/// <summary>
/// Eight node kinds; Start is zero, so an unset field reads as Start.
/// </summary>
public enum NodeType
{
    Start,
    Battle,
    EliteBattle,
    Boss,
    Rest,
    Shop,
    Event,
    Reward
}
