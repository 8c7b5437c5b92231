/*
 * Plays map-side jobs by sending the same click, set and screen commands the host takes, then
 * checks the run data, the save on disk and the screen dump. Helpers shape each test: NewRun
 * starts a run and can force the type of the layer-1 node, Node turns a map node into its
 * on-screen path, EnterShrine pins the event roll, and StatsListener catches the run stats POST.
 * Screen lines read as a path followed by quoted text, with [-] after a control that cannot be
 * used and [*] after one that can.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The map jobs played through the screen as the host does: navigation, reward, shop, rest and
/// event nodes, continue, deck view, floor progression to the demo end, abandon and the run stats POST.
/// </summary>
public class MapJobTests
{
    const string Event = "Canvas/EventWindow/";

    /// <summary>
    /// This is a property, not a field, so each use reads the run the GameManager holds at that
    /// moment, which changes after Continue or a fresh map.
    /// </summary>
    static RunData Run => GameManager.Instance.runData;

    /// <summary>
    /// Boots, starts a Wrath run and returns its save folder; a node of layer 1 is given TYPE when set.
    /// </summary>
    static string NewRun(NodeType? type = null)
    {
        // The type is forced after the map exists and before the node is entered, so entering it
        // opens the wanted window.
        string dir = TestGame.NewRun();
        if (type != null)
            Run.currentMap.Layers[1][0].Type = type.Value;
        return dir;
    }

    static string Node(MapNode node)
    {
        // Flattens the layers in order and takes the node's 1-based position, which is the #n
        // suffix of its MapNode clone; the start node is #1.
        return "Canvas/Map/Nodes/MapNode(Clone)#" + (Run.currentMap.Layers.SelectMany(l => l).ToList().IndexOf(node) + 1);
    }

    static string EnterLayerOne()
    {
        // The first node of layer 1 is one the start leads to, and it is the node NewRun may
        // retype.
        return TestGame.Do("click " + Node(Run.currentMap.Layers[1][0]));
    }

    static string Text(string path)
    {
        // Reads the text component at a host path; the tests parse names, prices and amounts from
        // it.
        return GameHost.Find(path).GetComponent<TMP_Text>().text;
    }

    /// <summary>
    /// Enters the layer-1 node as the Shrine event, or Crossroads when the Shrine is SEEN (the other
    /// marked seen, the event stream reseeded so the roll shows an event).
    /// </summary>
    static string EnterShrine(string seen = "Crossroads")
    {
        // Marking SEEN as seen leaves the other of the two events to be picked.
        Run.seenEvents.Add(Resources.Load<MapEvent>("Events/" + seen));
        // Tries seeds 1, 2, 3 and so on until the first draw of the event stream is 0, which lets
        // the node roll show an event.
        int seed = 0;
        do
            RNGManager.Instance.InitializeWithSeed(++seed);
        while (RNGManager.Instance.Events.Next(0, 2) != 0);
        // The probe used up that draw, so the found seed is set again and the node entry makes the
        // same draw afresh.
        RNGManager.Instance.InitializeWithSeed(seed);
        EnterLayerOne();
        // The screen after one click on the body is returned, and the callers read the first page
        // from it.
        return TestGame.Do("click " + Event + "Body");
    }

    /// <summary>
    /// Points the stats URL at a listener on 127.0.0.1 and returns a function that runs frames until
    /// the POST arrives and gives its body.
    /// </summary>
    static Func<string> StatsListener()
    {
        // Binding port 0 lets the system pick a free loopback port; the probe is stopped so the
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // The game posts run stats to this URL, so it must be set before the run ends.
        SharedConfig.Instance.Debug.StatsEndpointUrl = $"http://127.0.0.1:{port}/";
        // Answered off the game thread, so a send that waits for the reply is not held up.
        var received = listener.GetContextAsync().ContinueWith(request =>
        {
            var context = request.Result;
            // The body is prefixed with the HTTP method, so a test can check that the request was
            // a POST.
            string body = context.Request.HttpMethod + " " + new StreamReader(context.Request.InputStream).ReadToEnd();
            context.Response.Close();
            return body;
        });
        return () =>
        {
            // Waits up to 600 rounds of 10 ms, about six seconds, and runs one game frame per
            // round so the game keeps sending while the test waits.
            for (int i = 0; i < 600 && !received.Wait(10); i++)
                Player.RunFrame();
            // The listener is stopped whether or not the POST came, so the port is freed before
            // the assert.
            listener.Stop();
            Assert.True(received.IsCompletedSuccessfully, "no run stats POST arrived");
            return received.Result;
        };
    }

    [Fact]
    public void OnlyAvailableNodesTakeThePlayerAndEachEntryIsSaved()
    {
        NewRun();
        MapNode next = Run.currentMap.Layers[1][0];

        // The layer-2 node is not linked from the start, so clicking it must leave the player on
        // the start node.
        TestGame.Do("click " + Node(Run.currentMap.Layers[2][0]));
        Assert.Same(Run.currentMap.StartNode, Run.currentNode);
        EnterLayerOne();

        Assert.Same(next, Run.currentNode);
        // The one node entered makes one history entry, and the save on disk already holds layer 1
        // and the node's row.
        Assert.Single(Run.mapHistory);
        RunSaveData save = SaveManager.Instance.Load().runData;
        Assert.Equal((1, next.Row), (save.currentNodeLayer, save.currentNodeRow));
    }

    [Fact]
    public void RewardNodeGivesThePickedCardAnArtifactAndShards()
    {
        NewRun(NodeType.Reward);
        int deck = Run.metaDeck.Count, artifacts = Run.artifacts.Count;
        EnterLayerOne();
        // The second offered card is the one picked; its name and the shard amount are read before
        // the window closes.
        string picked = Text("Canvas/RewardsWindow/Panel/Cards/Card(Clone)#2/Name");
        int shards = int.Parse(Text("Canvas/RewardsWindow/Panel/Shards/Amount"));

        TestGame.Do("click Canvas/RewardsWindow/Panel/Cards/Card(Clone)#2");
        string screen = TestGame.Do("click Canvas/RewardsWindow/Panel/OkButton");

        Assert.DoesNotContain("RewardsWindow", screen);
        Assert.Equal(picked, Run.metaDeck.Last().template.name);
        // The new run holds no shards, so after OK the total equals the shown amount.
        Assert.Equal((deck + 1, artifacts + 1, shards), (Run.metaDeck.Count, Run.artifacts.Count, Run.bloodShards));
        Assert.True(shards > 0);
    }

    [Fact]
    public void ShopSellsACardAndAnArtifactAndRemovesACard()
    {
        NewRun(NodeType.Shop);
        // This gives enough shards for all three purchases.
        Run.bloodShards = 500;
        int deck = Run.metaDeck.Count, artifacts = Run.artifacts.Count;
        EnterLayerOne();
        const string card = "Canvas/ShopWindow/Cards/ShopCardSlot(Clone)#1/", artifact = "Canvas/ShopWindow/Artifacts/ShopArtifactSlot(Clone)#1/";
        string cardName = Text(card + "Card/Card(Clone)/Name");
        // The card, artifact and removal prices are read off the screen and summed to check the
        // final total.
        int prices = int.Parse(Text(card + "Price")) + int.Parse(Text(artifact + "Price")) + int.Parse(Text("Canvas/ShopWindow/RemovalButton/Price"));

        // Buying takes two clicks, and the first click only asks for confirmation.
        Assert.Contains("Click again to buy", TestGame.Do("click " + card + "Card/Card(Clone)"));
        // The second click on the card buys it, and the artifact gets both of its clicks.
        TestGame.Do("click " + card + "Card/Card(Clone)", "click " + artifact + "Artifact/Artifact(Clone)", "click " + artifact + "Artifact/Artifact(Clone)");
        Assert.Equal(cardName, Run.metaDeck.Last().template.name);
        Assert.Equal(artifacts + 1, Run.artifacts.Count);
        // The deck's first card is kept so the test can check that it is the one removed.
        RuntimeCard first = Run.metaDeck[0];
        // Removal opens the deck view, where card #1 is the deck's first card.
        TestGame.Do("click Canvas/ShopWindow/RemovalButton", "click Canvas/DeckViewWindow(Clone)/Cards/Card(Clone)#1");
        string screen = TestGame.Do("click Canvas/DeckViewWindow(Clone)/ConfirmButton");

        Assert.DoesNotContain(first, Run.metaDeck);
        // One card bought and one removed leave the deck size as it was.
        Assert.Equal(deck, Run.metaDeck.Count);
        Assert.Equal(500 - prices, Run.bloodShards);
        // The HUD line shows the new total, and the bought slot now reads Sold.
        Assert.Contains($"Canvas/Hud/Resources/Shards  \"{500 - prices}\"", screen);
        Assert.Contains("\"Sold\"", screen);
        // Re-entering rebuilds the sold slot; the artifact's logic still acts on the one bought.
        TestGame.Do("click Canvas/ShopWindow/CloseButton");
        EnterLayerOne();
        // The run's last artifact must be the very instance its hardcoded logic points at, even
        // after the shop window is built again.
        Assert.Same(Run.artifacts.Last(), Run.artifacts.Last().template.hardcodedArtifact.artifactInstance);
    }

    [Fact]
    public void ShopRefusesWhatTheShardsCannotPayAndReopensWithTheSameStock()
    {
        NewRun(NodeType.Shop);
        // Ten shards are too few for the card, so neither click buys it.
        Run.bloodShards = 10;
        int deck = Run.metaDeck.Count;
        // Cuts the screen dump from the card slots up to the removal button, which gives the
        // shop's stock as text.
        Func<string, string> stock = screen => screen.Substring(screen.IndexOf("ShopWindow/Cards"), screen.IndexOf("ShopWindow/RemovalButton") - screen.IndexOf("ShopWindow/Cards"));
        string before = stock(EnterLayerOne());

        TestGame.Do("click Canvas/ShopWindow/Cards/ShopCardSlot(Clone)#1/Card/Card(Clone)", "click Canvas/ShopWindow/Cards/ShopCardSlot(Clone)#1/Card/Card(Clone)");
        Assert.Equal((deck, 10), (Run.metaDeck.Count, Run.bloodShards));
        TestGame.Do("click Canvas/ShopWindow/CloseButton");

        // Closing and re-entering, and then Save and back followed by Continue, must both show the
        // same stock.
        Assert.Equal(before, stock(EnterLayerOne()));
        TestGame.Do("click Canvas/ShopWindow/CloseButton", "click Canvas/RunMenuButton", "click Canvas/RunMenuOverlay(Clone)/Panel/SaveAndBackButton");
        TestGame.Do("click Canvas/Menu/MainMenu/MainButtons/ContinueButton");
        Assert.Equal(before, stock(EnterLayerOne()));
    }

    [Fact]
    public void RestHealsOnArrivalAndOnRequestThenUpgradesACard()
    {
        NewRun(NodeType.Rest);
        // Set before entering so the rest window is built with it; the test then heals and
        // upgrades in one visit.
        Run.restExtraAction = true;
        Run.currentBlood = 50;
        RuntimeCard first = Run.metaDeck[0];
        Card upgraded = first.template.UpgradedVersion;

        // Arriving heals 50 to 55 of 100, and the heal button then takes 55 to 75.
        Assert.Contains("Blood  \"55 / 100\"", EnterLayerOne());
        // The window covers the map: the next node cannot be taken before leaving.
        Assert.Contains(Node(Run.currentNode.LeadsTo[0]) + "  [-]", GameHost.Screen());
        Assert.Contains("Blood  \"75 / 100\"", TestGame.Do("click Canvas/RestWindow/HealButton"));
        TestGame.Do("click Canvas/RestWindow/UpgradeButton", "click Canvas/DeckViewWindow(Clone)/Cards/Card(Clone)#1");
        TestGame.Do("click Canvas/DeckViewWindow(Clone)/ConfirmButton");

        // Checked so that a card with no upgrade fails here, since Assert.Same would pass on two
        // nulls.
        Assert.NotNull(upgraded);
        Assert.Same(upgraded, Run.metaDeck[0].template);
    }

    [Fact]
    public void EventPlaysFromItsFirstPageToItsEndAndItsChoiceChangesTheRun()
    {
        NewRun(NodeType.Event);
        // Crossroads is marked seen, so the shrine opens.
        string screen = EnterShrine();
        Assert.Contains("A dusty shrine stands by the road.", screen);

        // Choice #2 is the offering, and the body click turns to its next page.
        screen = TestGame.Do("click " + Event + "Choices/EventChoiceButton(Clone)#2", "click " + Event + "Body");
        Assert.Contains("The shrine drinks your offering.", screen);
        // Choice #1 on that page ends the event.
        screen = TestGame.Do("click " + Event + "Choices/EventChoiceButton(Clone)#1");

        Assert.DoesNotContain("EventWindow", screen);
        var names = Run.artifacts.Select(a => a.template.name).ToList();
        // The offering trades BathedInBlood for SelfhelpBook, and both choices are recorded by
        // index, 1 then 0.
        Assert.DoesNotContain("BathedInBlood", names);
        Assert.Contains("SelfhelpBook", names);
        Assert.Equal(new[] { 1, 0 }, Run.eventChoices.Select(c => c.choiceIndex));
        Assert.Equal("EventEnd", Run.mapHistory.Last().type);
    }

    [Fact]
    public void AnEventsFightIsRecordedAsABattleOfItsOwn()
    {
        NewRun(NodeType.Event);
        // A battle entry from before the event checks that the event's own fight is added after it
        // and leaves it unchanged.
        Run.mapHistory.Add(new MapHistoryEntry("Battle") { enemies = new() { "Ghoul" }, won = true });
        // With the Shrine seen, Crossroads opens, and its first choice starts a fight.
        EnterShrine(seen: "Shrine");

        TestGame.Do("click " + Event + "Choices/EventChoiceButton(Clone)#1");

        // The history is read back from the save, so the order must hold on disk too.
        var history = SaveManager.Instance.Load().runData.mapHistory;
        Assert.Equal(new[] { "Battle", "EventStart", "EventEnd", "EventCombat" }, history.Select(e => e.type));
        Assert.Equal(new[] { "Ghoul" }, history[0].enemies);
        Assert.True(history[0].won);
        Assert.NotEmpty(history[3].enemies);
    }

    [Fact]
    public void UnmetRequirementDisablesItsChoice()
    {
        NewRun(NodeType.Event);
        // Without BathedInBlood, the shrine's second choice has its requirement unmet.
        Run.RemoveArtifact(Run.artifacts.First(a => a.template.name == "BathedInBlood"));

        string screen = EnterShrine();

        Assert.Contains("EventChoiceButton(Clone)#1  [*]", screen);
        Assert.Contains("EventChoiceButton(Clone)#2  [-]", screen);
    }

    [Fact]
    public void EventNodeWithEveryEventSeenFallsBackToABattleWhenThereAreNoShards()
    {
        NewRun(NodeType.Event);
        // With every event seen there is nothing to show, and since the new run holds no shards
        // the node becomes a battle logged as EventCombat.
        Run.seenEvents.AddRange(Resources.LoadAll<MapEvent>("Events"));

        string screen = EnterLayerOne();

        Assert.Contains("Canvas/Battle/EndTurnButton", screen);
        Assert.Equal("EventCombat", Run.mapHistory.Last().type);
    }

    [Fact]
    public void SaveAndBackThenContinueRestoresTheRunAndReopensTheEventPage()
    {
        NewRun(NodeType.Event);
        // Blood is set below the full 100 so the test can see that it survives the save.
        Run.currentBlood = 60;
        EnterShrine();
        // Taking the offering moves to its second page, which Continue must reopen.
        TestGame.Do("click " + Event + "Choices/EventChoiceButton(Clone)#2");
        var deck = Run.metaDeck.Select(c => c.template.name).ToList();
        (int, int) node = (Run.currentNode.Layer, Run.currentNode.Row);

        TestGame.Do("click Canvas/RunMenuButton", "click Canvas/RunMenuOverlay(Clone)/Panel/SaveAndBackButton");
        string screen = TestGame.Do("click Canvas/Menu/MainMenu/MainButtons/ContinueButton", "click " + Event + "Body");

        Assert.Contains("The shrine drinks your offering.", screen);
        Assert.Contains("Blood  \"60 / 100\"", screen);
        // The run is still on floor 1, on the same node, with the same deck in the same order.
        Assert.Equal((1, node), (Run.currentFloor, (Run.currentNode.Layer, Run.currentNode.Row)));
        Assert.Equal(deck, Run.metaDeck.Select(c => c.template.name));
    }

    [Fact]
    public void DeckButtonShowsTheDeck()
    {
        NewRun();

        string screen = TestGame.Do("click Canvas/Hud/DeckButton");

        Assert.Contains("Canvas/DeckViewWindow(Clone)/Title  \"Deck\"", screen);
        // Cards are looked up by their 1-based #i, so the view must show the deck in order.
        var shown = Enumerable.Range(1, Run.metaDeck.Count).Select(i => Text($"Canvas/DeckViewWindow(Clone)/Cards/Card(Clone)#{i}/Name"));
        Assert.Equal(Run.metaDeck.Select(c => c.template.Name.ToString()), shown);
    }

    [Fact]
    public void BeatingTheBossLeadsToFloorTwoWhereTheDemoEndsAndExitEndsTheRun()
    {
        string dir = NewRun();
        // Placing the player one layer before the boss and reloading MapScene makes the finish
        // node reachable.
        Run.currentNode = Run.currentMap.Layers[Run.currentMap.Layers.Count - 2][0];
        SceneManager.LoadScene("MapScene");
        // Runs frames until the scene load has settled, before the click.
        Player.RunUntilIdle();
        TestGame.Do("click " + Node(Run.currentMap.FinishNode));
        // With three blood left on the enemy, one Strike ends the battle.
        UnityEngine.Object.FindFirstObjectByType<BattleManager>().unitManager.enemies[0].currentBlood = 3;
        var hand = GameHost.Find("Canvas/Battle/Hand/Cards").transform;
        // Finds the 0-based child index of a Strike in the hand; adding 1 gives its #n path.
        int strike = Enumerable.Range(0, hand.childCount).First(i => hand.GetChild(i).Find("Name").GetComponent<TMP_Text>().text == "Strike");
        TestGame.Do("click Canvas/Battle/Hand/Cards/Card(Clone)#" + (strike + 1), "click Canvas/Units/Enemies/Warden");
        TestGame.Do("click Canvas/RewardsWindow/Panel/OkButton");

        // Winning the boss moves the run to floor 2 and places the player on its start node.
        Assert.Equal(2, Run.currentFloor);
        Assert.Same(Run.currentMap.StartNode, Run.currentNode);
        // The floor-2 layer-1 node is forced to a battle; entering it shows the demo end panel
        // over the battle with End Turn disabled.
        Run.currentMap.Layers[1][0].Type = NodeType.Battle;
        string screen = EnterLayerOne();
        Assert.Contains("DemoEndPanel/Window", screen);
        Assert.Contains("Canvas/Battle/EndTurnButton  [-]", screen);
        // Quitting while the panel shows and continuing brings the panel back.
        TestGame.Restart(dir);
        Assert.Contains("DemoEndPanel/Window", TestGame.Do("click Canvas/Menu/MainMenu/MainButtons/ContinueButton"));
        // Set after the restart, right before the exit that sends the stats.
        var stats = StatsListener();
        screen = TestGame.Do("click Canvas/DemoEndPanel/Window/ExitButton");

        Assert.Contains("Canvas/Menu/MainMenu/MainButtons/PlayButton", screen);
        // Exit deletes the run save, and the POST carries the floor reached, 2.
        Assert.False(File.Exists(Path.Combine(dir, "Saves", "current_save.json")));
        Assert.Contains("\"finalFloor\":2", stats());
    }

    [Fact]
    public void AbandoningEndsTheRunDeletesTheSavesAndPostsItsStats()
    {
        string dir = NewRun();
        // Started before abandoning so the stats URL is in place when the run ends.
        var stats = StatsListener();
        Assert.True(File.Exists(Path.Combine(dir, "Saves", "current_save.json")));

        TestGame.Do("click Canvas/RunMenuButton");
        string screen = TestGame.Do("click Canvas/RunMenuOverlay(Clone)/Panel/AbandonRunButton");

        Assert.Contains("Canvas/Menu/MainMenu/MainButtons/PlayButton", screen);
        Assert.DoesNotContain("ContinueButton", screen);
        // Abandoning leaves the Saves folder empty and the menu without Continue.
        Assert.Empty(Directory.GetFiles(Path.Combine(dir, "Saves")));
        string body = stats();
        // The POST body is JSON that names the class and marks the run abandoned.
        Assert.StartsWith("POST {", body);
        Assert.Contains("\"className\":\"Wrath\"", body);
        Assert.Contains("\"isAbandoned\":true", body);
    }

    [Fact]
    public void MapSceneAloneSimulatesItsBattlesSavesNothingAndItsFinishBringsAFreshMap()
    {
        // Reset makes no run; starting MapScene directly builds its own run, with 100 of 100 blood
        // and a 9-card deck.
        string dir = TestGame.Reset();
        GameHost.Start("MapScene");
        Map first = Run.currentMap;
        Assert.Equal(("100 / 100", 9), (Text("Canvas/Hud/Resources/Blood"), Run.metaDeck.Count));

        // The Crossroads fight is simulated as the map's own battles are.
        MapNode node = first.Layers[1][0];
        node.Type = NodeType.Event;
        // With the Shrine seen, Crossroads opens, and its fight yields shards and a tenth card.
        EnterShrine(seen: "Shrine");
        TestGame.Do("click " + Event + "Choices/EventChoiceButton(Clone)#1");
        Assert.True(Run.bloodShards > 0);
        Assert.Equal(10, Run.metaDeck.Count);
        // Every node on the path to the finish is made a battle and clicked in turn.
        for (node = node.LeadsTo[0]; node != first.FinishNode; node = node.LeadsTo[0])
        {
            node.Type = NodeType.Battle;
            TestGame.Do("click " + Node(node));
        }
        // Clicking the finish brings a new map with the start node shown again.
        string screen = TestGame.Do("click " + Node(node));

        Assert.Contains("Canvas/Map/Nodes/MapNode(Clone)#1/Icon  {Start}", screen);
        Assert.NotSame(first, Run.currentMap);
        // The fresh map also resets shards to 0 and the deck to 9, counts no completed run and
        // writes no Saves folder.
        Assert.Equal((0, 9), (Run.bloodShards, Run.metaDeck.Count));
        Assert.Equal(0, MetaSaveManager.Instance.Data.runsCompleted);
        Assert.False(Directory.Exists(Path.Combine(dir, "Saves")));
    }
}
