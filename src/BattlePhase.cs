/// <summary>
/// Names whose turn it is: the player's or the enemies'.
/// </summary>
public enum BattlePhase
{
    PlayerTurn,
    EnemyTurn,
}
