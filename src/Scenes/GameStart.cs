using UnityEngine;

/// <summary>
/// The start: registers the three scene builders and the prefabs of PrefabRegistry (and the
/// environment prefabs) with the engine when the player boots.
/// </summary>
public static class GameStart
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        var registry = ScriptableObject.CreateInstance<PrefabRegistry>();
        MenuSceneBuilder.RegisterPrefabs(registry);
        MapSceneBuilder.RegisterPrefabs(registry);
        BattleSceneBuilder.RegisterPrefabs(registry);
        Player.RegisterResource("PrefabRegistry", registry);

        Player.RegisterScene("MenuScene", MenuSceneBuilder.Build);
        Player.RegisterScene("MapScene", MapSceneBuilder.Build);
        Player.RegisterScene("BattleScene", BattleSceneBuilder.Build);
    }
}
