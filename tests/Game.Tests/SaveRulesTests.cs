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
    public void CardSaveKeepsIdTemplateAndModifiers()
    {
        TestGame.Reset();
        Card strike = AssetLookup.GetCard("Strike");
        CardModifier sharp = AssetLookup.CardModifiers[0];
        var card = new RuntimeCard(strike) { id = 7 };
        card.modifiers.Add(new RuntimeCardModifier(sharp) { stacks = 3 });

        RuntimeCard copy = runtimeCardSaveData.FromRuntimeCard(card).ToRuntimeCard();

        Assert.Equal(7, copy.id);
        Assert.Same(strike, copy.template);
        Assert.Same(sharp, copy.modifiers.Single().template);
        Assert.Equal(3, copy.modifiers.Single().stacks);
    }

    // Written against RunData and SaveManager directly: the game cannot start yet (no data assets).
    [Fact]
    public void SavedRunLoadsBackWithFloorBloodDeckAndMap()
    {
        TestGame.Reset();
        Card strike = AssetLookup.GetCard("Strike");
        RuntimeCard.ResetIdCounter();
        var run = ScriptableObject.CreateInstance<RunData>();
        run.currentFloor = 2;
        run.currentBlood = 40;
        run.maximumBlood = 90;
        run.metaDeck = new List<RuntimeCard> { new RuntimeCard(strike), new RuntimeCard(strike) };
        run.artifacts = new List<RuntimeArtifact>();
        var start = new MapNode { Type = NodeType.Start, Visited = true };
        var fight = new MapNode { Type = NodeType.Battle, Layer = 1, Row = 2 };
        var boss = new MapNode { Type = NodeType.Boss, Layer = 2 };
        start.AddConnection(fight);
        fight.AddConnection(boss);
        run.currentMap = new Map(3);
        run.currentMap.Initialize(new List<List<MapNode>> { new() { start }, new() { fight }, new() { boss } }, start, boss);
        run.currentNode = fight;

        SaveManager.Instance.Save(new SaveData { version = SaveMigrationRunner.CurrentSaveVersion, runData = RunSaveData.FromRunData(run) });
        RuntimeCard.ResetIdCounter();
        var loaded = ScriptableObject.CreateInstance<RunData>();
        SaveManager.Instance.Load().runData.ApplyToRunData(loaded);

        Assert.Equal((2, 40, 90), (loaded.currentFloor, loaded.currentBlood, loaded.maximumBlood));
        Assert.Equal(new[] { 1, 2 }, loaded.metaDeck.Select(c => c.id));
        Assert.All(loaded.metaDeck, c => Assert.Same(strike, c.template));
        Assert.Equal(3, new RuntimeCard(strike).id);
        Assert.Equal((NodeType.Battle, 2, true), (loaded.currentNode.Type, loaded.currentNode.Row, loaded.currentMap.StartNode.Visited));
        Assert.Same(loaded.currentMap.FinishNode, loaded.currentNode.LeadsTo.Single());
        Assert.Equal(NodeType.Boss, loaded.currentMap.FinishNode.Type);
    }

    [Fact]
    public void OldRunSaveMigratesNamesToGuids()
    {
        string dir = TestGame.Reset();
        string shrine = AssetLookup.GetMapEvent("Shrine").guid;
        Directory.CreateDirectory(Path.Combine(dir, "Saves"));
        File.WriteAllText(Path.Combine(dir, "Saves", "current_save.json"), @"{ ""seed"": 5, ""runData"": {
            ""characterClassName"": ""Wrath"", ""currentFloor"": 2, ""seenEventNames"": [""Shrine"", ""Gone""],
            ""eventChoices"": [{ ""eventName"": ""Shrine"", ""choiceIndex"": 1 }] },
            ""eventData"": { ""eventName"": ""Shrine"" } }");

        SaveData save = SaveManager.Instance.Load();

        Assert.Equal((3, 5, 2), (save.version, save.seed, save.runData.currentFloor));
        Assert.Equal(AssetLookup.GetCharacterClass("Wrath").guid, save.runData.characterClassGuid);
        Assert.Equal(new[] { shrine }, save.runData.seenEventGuids);
        Assert.Equal((shrine, 1), (save.runData.eventChoices[0].eventGuid, save.runData.eventChoices[0].choiceIndex));
        Assert.Equal(shrine, save.eventData.eventGuid);
    }

    [Fact]
    public void MetaSaveRoundTripsAndOldOrNewerFilesLoad()
    {
        string dir = TestGame.Reset();
        var meta = MetaSaveManager.Instance;
        meta.Load();
        meta.Data.runsCompleted = 4;
        meta.Data.selectedChoiceGuids.Add("choice");
        meta.AddPlaytime(12.5f);
        meta.Save();
        meta.Load();
        Assert.Equal((4, 12.5f, SaveMigrationRunner.CurrentMetaVersion), (meta.Data.runsCompleted, meta.Data.totalPlaytimeSeconds, meta.Data.version));
        Assert.Equal(new[] { "choice" }, meta.Data.selectedChoiceGuids);

        string file = Path.Combine(dir, "Profile", "meta_save.json");
        File.WriteAllText(file, @"{ ""version"": 1, ""runsCompleted"": 7, ""hasPlayedBefore"": true }");
        meta.Load();
        Assert.Equal((7, true, 2), (meta.Data.runsCompleted, meta.Data.hasPlayedBefore, meta.Data.version));

        File.WriteAllText(file, @"{ ""version"": 99, ""runsCompleted"": 7 }");
        meta.Load();
        Assert.Equal(0, meta.Data.runsCompleted);
    }

    [Fact]
    public void OldSettingsFileMigratesAndKeepsValues()
    {
        string dir = TestGame.Reset();
        Directory.CreateDirectory(Path.Combine(dir, "Settings"));
        File.WriteAllText(Path.Combine(dir, "Settings", "player_settings.json"), @"{ ""version"": 1, ""musicVolume"": 40, ""windowMode"": 2 }");

        PlayerSettingsManager.Instance.Load();

        PlayerSettings settings = PlayerSettingsManager.Instance.Settings;
        Assert.Equal((3, 40, 2, 0), (settings.version, settings.musicVolume, settings.windowMode, settings.language));
    }
}
