using UnityEngine;

/// <summary>
/// Placeholder until the scene is written.
/// </summary>
public static class MapSceneBuilder
{
    public static void Build()
    {
    }

    public static void RegisterPrefabs(PrefabRegistry registry)
    {
    }
}
