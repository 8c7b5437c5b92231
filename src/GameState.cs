/// <summary>
/// The top-level modes of the game: menu, map and battle.
/// </summary>
public enum GameState
{
    MenuState,
    MapState,
    BattleState,
}
