/*
 * Checks the save rules through the game's singletons. A run is saved on the map, its live data is
 * changed, and then it is continued; floor, blood, card ids, map and artifact stacks must come
 * back. A hand-written older run file must load with its names turned into guids. Meta files of
 * version 1 and version 99 are also loaded. Each test first calls TestGame.Start or
 * TestGame.Reset, and the file tests write into the directory that Reset returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the run, meta and settings saves: round trips and migration of old files.
/// </summary>
public class SaveRulesTests
{
    [Fact]
    public void ContinuedRunKeepsFloorBloodDeckAndMap()
    {
        TestGame.Start();
        GameManager game = GameManager.Instance;
        game.StartNewGame(AssetLookup.GetCharacterClass("Wrath"));
        Player.RunUntilIdle();
        RunData run = game.runData;
        run.currentFloor = 2;
        run.currentBlood = 40;
        // Moving to the last node of layer 1 gives Describe a position other than the start to
        // compare after continuing.
        run.currentNode = run.currentMap.Layers[1][^1];
        // Three Rs after one Consume card: its counter is not saved, its stacks are.
        run.AddArtifact(Resources.Load<Artifact>("Artifacts/ThreeRs"));
        (run.consumeToLiquefyCounter, run.artifacts[^1].stacks) = (2, 1);
        SaveManager.Instance.SaveCurrentState(GameState.MapState);
        // Ids are joined with template names, so both the card order and each card's id must match
        // after continuing.
        string deck = string.Join(" ", run.metaDeck.Select(c => c.id + c.template.name));
        string map = Describe(run.currentMap, run.currentNode);

        // Continue copies the live run before applying the save, so the live run is spoiled first.
        (run.currentFloor, run.currentBlood, run.currentMap, run.currentNode) = (3, 1, null, null);
        run.metaDeck.Clear();
        // With the counter reset, the ids seen after continuing can only come from the save.
        RuntimeCard.ResetIdCounter();
        game.ContinueGame();

        run = game.runData;
        // maximumBlood is expected at 100 even though the test never sets it.
        Assert.Equal((2, 40, 100), (run.currentFloor, run.currentBlood, run.maximumBlood));
        Assert.Equal(deck, string.Join(" ", run.metaDeck.Select(c => c.id + c.template.name)));
        // With N saved cards, the next new card is expected to get id N + 1, so the id counter is
        // moved past the loaded ids.
        Assert.Equal(run.metaDeck.Count + 1, new RuntimeCard(run.metaDeck[0].template).id);
        Assert.Equal(map, Describe(run.currentMap, run.currentNode));
        Assert.Equal((2, 1), (run.consumeToLiquefyCounter, run.artifacts[^1].stacks));
    }

    [Fact]
    public void OldRunSaveMigratesNamesToGuids()
    {
        string dir = TestGame.Reset();
        string shrine = AssetLookup.GetMapEvent("Shrine").guid;
        Directory.CreateDirectory(Path.Combine(dir, "Saves"));
        // The file has no version field and uses the older name fields characterClassName,
        // seenEventNames and eventName.
        File.WriteAllText(Path.Combine(dir, "Saves", "current_save.json"), @"{ ""seed"": 5, ""runData"": {
            ""characterClassName"": ""Wrath"", ""currentFloor"": 2, ""seenEventNames"": [""Shrine"", ""Gone""],
            ""eventChoices"": [{ ""eventName"": ""Shrine"", ""choiceIndex"": 1 }] },
            ""eventData"": { ""eventName"": ""Shrine"" } }");

        SaveData save = SaveManager.Instance.Load();

        // The version is raised to 3, while the seed and floor pass through unchanged.
        Assert.Equal((3, 5, 2), (save.version, save.seed, save.runData.currentFloor));
        Assert.Equal(AssetLookup.GetCharacterClass("Wrath").guid, save.runData.characterClassGuid);
        // The unknown name Gone is dropped, leaving only the Shrine guid.
        Assert.Equal(new[] { shrine }, save.runData.seenEventGuids);
        Assert.Equal((shrine, 1), (save.runData.eventChoices[0].eventGuid, save.runData.eventChoices[0].choiceIndex));
        Assert.Equal(shrine, save.eventData.eventGuid);
    }

    [Fact]
    public void OldOrNewerMetaSaveFilesLoad()
    {
        string dir = TestGame.Reset();
        var meta = MetaSaveManager.Instance;
        Directory.CreateDirectory(Path.Combine(dir, "Profile"));
        string file = Path.Combine(dir, "Profile", "meta_save.json");
        File.WriteAllText(file, @"{ ""version"": 1, ""runsCompleted"": 7, ""hasPlayedBefore"": true }");
        meta.Load();
        // Version 1 is raised to 2 and its values are kept.
        Assert.Equal((7, true, 2), (meta.Data.runsCompleted, meta.Data.hasPlayedBefore, meta.Data.version));

        File.WriteAllText(file, @"{ ""version"": 99, ""runsCompleted"": 7 }");
        meta.Load();
        // A version newer than the loader accepts gives default data, so runsCompleted is 0, not
        // 7.
        Assert.Equal(0, meta.Data.runsCompleted);
    }

    /// <summary>
    /// Writes the position, then every node as layer.row:type:visited&gt;rows it leads to, for
    /// example 1.2:Type:False&gt;0,3. Two maps give the same string only when their layout, types,
    /// visits and links all match.
    /// </summary>
    static string Describe(Map map, MapNode at)
    {
        return $"at {at.Layer}.{at.Row} " + string.Join(" ", map.Layers.SelectMany(l => l)
            .Select(n => $"{n.Layer}.{n.Row}:{n.Type}:{n.Visited}>{string.Join(",", n.LeadsTo.Select(x => x.Row))}"));
    }
}
