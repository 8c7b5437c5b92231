/*
 * Drives battles through GameHost's text screen the way a player would. TestGame.Do runs click,
 * wait and screen commands and returns the screen as lines of object paths with their texts, icons
 * and states, and the helpers pick hand cards, node paths and texts out of it. Most tests enter a
 * Ghoul battle through EnterBattle, whose preset, tutorial hooks and draw order make the first
 * hand and the enemy known, then check blood, Block, statuses and piles against worked numbers.
 * Some tests set unit or run fields directly to reach a kill or a defeat in one step. The continue
 * tests compare sorted views of the screen and piles taken before and after a reload.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle jobs played through the screen as the host does: entering a battle, a player turn,
/// enemy intentions, statuses, losing, rewards, artifacts, continuing mid-battle and the tutorial.
/// </summary>
public class BattleJobTests
{
    const string GhoulPath = "Canvas/Units/Enemies/Ghoul";
    const string PlayerPath = "Canvas/Units/PlayerSide/Player";

    /// <summary>
    /// This is read through GameManager.Instance on every access, so it always gives the current
    /// instance's run data.
    /// </summary>
    static RunData Run => GameManager.Instance.runData;

    /// <summary>
    /// Starts a run and clicks its first battle node; the run's pending preset (as an event sets
    /// it) picks the enemies when one is named, and the tutorial's draw-order setup puts Hex,
    /// Strike and Defend in the first hand.
    /// </summary>
    static string EnterBattle(string preset = "Ghoul")
    {
        TestGame.NewRun();
        // With a null preset the run keeps its own enemies, hooks and draw order, so the battle is
        // whatever the map's battle node holds.
        if (preset != null)
        {
            Run.pendingBattlePreset = Resources.Load<BattlePreset>("Presets/" + preset);
            // The hooks must exist before DrawFirst, which applies its setup to them.
            Run.tutorialHooks = new TutorialHooks();
            DrawFirst("Hex", "Strike", "Defend");
        }
        return TestGame.Do("click " + BattleNode());
    }

    /// <summary>
    /// The tutorial's draw-order setup: the next battles draw these cards first.
    /// </summary>
    static void DrawFirst(params string[] cards)
    {
        new SetDrawOrderSetup { drawOrder = cards.Select(AssetLookup.GetCard).ToArray() }.Setup(Run.tutorialHooks, Run);
    }

    static string BattleNode()
    {
        // Takes the first screen line whose icon is Battle and keeps the path before /Icon. If
        // nothing matches, the group's value is an empty path.
        return Regex.Match(GameHost.Screen(), @"(\S+)/Icon  \{Battle\}").Groups[1].Value;
    }

    /// <summary>
    /// Plays a hand card found by its name: on the enemy at TARGET, or in the play space.
    /// </summary>
    static string Play(string card, string target = null)
    {
        // The host numbers Card clones from #1, so array index 0 becomes Card(Clone)#1. If several
        // hand cards share the name, the first one is taken. Clicking the card and then a target
        // or the play space plays it.
        int index = System.Array.IndexOf(HandNames(GameHost.Screen()), card);
        Assert.True(index >= 0, card + " is not in hand");
        TestGame.Do($"click Canvas/Battle/Hand/Cards/Card(Clone)#{index + 1}");
        return TestGame.Do("click " + (target ?? "Canvas/Battle/ClickPlaySpace"));
    }

    static string Text(string path)
    {
        // Gives null when the path is not on screen, which lets tests assert that something is
        // gone.
        return GameHost.Find(path)?.GetComponent<TMP_Text>().text;
    }

    static string[] HandNames(string screen)
    {
        // The #n suffix is optional, so a card printed without an index still counts. Names come
        // back in screen order.
        return Regex.Matches(screen, @"Hand/Cards/Card\(Clone\)(?:#\d+)?/Name  ""([^""]+)""").Select(m => m.Groups[1].Value).ToArray();
    }

    /// <summary>
    /// The host's message for a command it refuses.
    /// </summary>
    static string Refused(string command)
    {
        // A refused command throws ArgumentException from GameHost.Execute. Callers check the end
        // of its message for the object that covers the target.
        return Assert.Throws<System.ArgumentException>(() => GameHost.Execute(command)).Message;
    }

    static string EndTurn()
    {
        // The screen is returned after the wait, by which time the enemy turn has played out and
        // the next hand has been drawn.
        return TestGame.Do("click Canvas/Battle/EndTurnButton", "wait 2");
    }

    [Fact]
    public void EnteringABattleShowsThePresetsEnemiesAHandAndTheEnvironment()
    {
        // With no preset, the enemies are the node's own, so they are only checked against what
        // the recorded preset allows.
        string screen = EnterBattle(preset: null);

        MapHistoryEntry entry = Run.mapHistory.Last();
        var preset = Resources.Load<BattlePreset>("Presets/" + entry.preset);
        // A Random slot may hold any unit in its pool and a fixed slot only its specificUnit, so
        // allowed is the union of those names over the active slots.
        var allowed = preset.GetActiveSlots().SelectMany(s => s.kind == SlotKind.Random ? s.pool : new() { s.specificUnit }).Select(u => u.name);
        Assert.NotEmpty(entry.enemies);
        Assert.All(entry.enemies, e => Assert.Contains(e, allowed));
        Assert.All(entry.enemies, e => Assert.Contains($"Canvas/Units/Enemies/{e}/Name  \"{e}\"", screen));
        Assert.Equal(Run.drawAmount, HandNames(screen).Length);
        // Dealing the first hand takes drawAmount cards from the deck. For example, a deck of 10
        // with a draw of 5 shows 5 in the draw pile.
        Assert.Equal((Run.metaDeck.Count - Run.drawAmount).ToString(), Text("Canvas/Battle/DrawPile/Count"));
        Assert.Equal("100/100", Text(PlayerPath + "/BloodBar/Blood"));
        Assert.NotNull(GameHost.Find("Canvas/Environment/" + Run.currentEnvironment.name + "(Clone)"));
    }

    [Fact]
    public void PlayingCardsPaysBloodHitsTheTargetAndEndingTheTurnDrawsANewHand()
    {
        EnterBattle();

        // Strike's 6 plus ToxicBlood's 1 for the blood price paid.
        Play("Strike", GhoulPath);
        // 16 less Strike's 6 and ToxicBlood's 1 leaves 9, and the player's blood drops from 100 to
        // 99 for the price.
        Assert.Equal("9/16", Text(GhoulPath + "/BloodBar/Blood"));
        Assert.Equal("99 / 100", Text("Canvas/Hud/Resources/Blood"));
        Play("Defend");
        // Defend gives 5 Block and costs 1 more blood (99 to 98). With Strike, two cards are now
        // in the discard pile.
        Assert.Equal("5", Text(PlayerPath + "/Shield/Text"));
        Assert.Equal("98/100", Text(PlayerPath + "/BloodBar/Blood"));
        Assert.Equal("2", Text("Canvas/Battle/DiscardPile/Count"));

        string screen = EndTurn();
        // The Ghoul's 6 is cut by the 5 Block, so only 1 gets through: 98 - 1 = 97.
        Assert.Equal("97/100", Text(PlayerPath + "/BloodBar/Blood"));
        Assert.Equal(5, HandNames(screen).Length);
        Assert.Equal("3", Text("Canvas/Battle/DrawPile/Count"));
        Assert.Equal("0", Text("Canvas/Battle/DiscardPile/Count"));
        Assert.Equal(2, Object.FindFirstObjectByType<PlayerTurnManager>().turnNumber);
    }

    [Fact]
    public void TheEnemyDoesWhatItsIntentionShows()
    {
        EnterBattle();
        Assert.Equal("6", Text(GhoulPath + "/Intention/Value"));

        EndTurn();
        // No card was played, so the whole 6 shown lands: 100 - 6 = 94. The next intention is 4.
        Assert.Equal("94/100", Text(PlayerPath + "/BloodBar/Blood"));
        Assert.Equal("4", Text(GhoulPath + "/Intention/Value"));

        EndTurn();
        // The 4 lands as well (94 - 4 = 90), and the Ghoul ends its turn with 4 Block. Its
        // intention then shows 6 again, as on the first turn.
        Assert.Equal("90/100", Text(PlayerPath + "/BloodBar/Blood"));
        Assert.Equal("4", Text(GhoulPath + "/Shield/Text"));
        Assert.Equal("6", Text(GhoulPath + "/Intention/Value"));
    }

    [Fact]
    public void AStatusCardShowsItsStacksOnTheEnemyAndWeakensItsNextAttack()
    {
        EnterBattle();

        Play("Hex", GhoulPath);
        Assert.Equal("Icons/Statuses/Weakness", GameHost.Find(GhoulPath + "/Statuses/Status(Clone)/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("2", Text(GhoulPath + "/Statuses/Status(Clone)/Stacks"));

        EndTurn();
        Assert.Equal("95/100", Text(PlayerPath + "/BloodBar/Blood"));
        Assert.Null(GameHost.Find(GhoulPath + "/Statuses/Status(Clone)"));
    }

    [Fact]
    public void LosingABattleEndsTheRunAndReturnsToTheMenu()
    {
        EnterBattle();
        SharedConfig.Instance.Debug.StatsEndpointUrl = null;
        var player = Object.FindFirstObjectByType<BattleManager>().unitManager.player;
        // Both the battle unit and the run hold the player's blood, so both are set. The Ghoul's 6
        // against 3 blood then ends the run on this turn.
        player.currentBlood = Run.currentBlood = 3;

        string screen = EndTurn();
        Assert.Contains("Canvas/Menu/MainMenu/MainButtons/PlayButton", screen);
        Assert.DoesNotContain("ContinueButton", screen);
        // A lost run leaves no save, which is why Continue is missing from the menu.
        Assert.Null(SaveManager.Instance.Load());
    }

    [Fact]
    public void WinningShowsRewardsAndThePickedCardAndShardsJoinTheRun()
    {
        EnterBattle();
        int deck = Run.metaDeck.Count;
        // ToxicBlood's 1 for the blood price kills it before Strike lands on the dead enemy.
        Object.FindFirstObjectByType<BattleManager>().unitManager.enemies[0].currentBlood = 1;

        string screen = Play("Strike", GhoulPath);
        // Three reward cards are offered. The second one's name and the shards shown are kept to
        // check the run afterwards.
        Assert.Equal(3, Regex.Matches(screen, @"RewardsWindow/Panel/Cards/Card\(Clone\)#\d/Name").Count);
        string picked = Text("Canvas/RewardsWindow/Panel/Cards/Card(Clone)#2/Name");
        int shards = int.Parse(Text("Canvas/RewardsWindow/Panel/Shards/Amount"));
        // The hand stays on screen marked [-] under the rewards window, and a click on it is
        // refused as covered.
        Assert.Contains("Canvas/Battle/Hand/Cards/Card(Clone)#1  [-]", screen);
        Assert.EndsWith("covered by Canvas/RewardsWindow", Refused("click Canvas/Battle/Hand/Cards/Card(Clone)#1"));
        TestGame.Do("click Canvas/RewardsWindow/Panel/Cards/Card(Clone)#2");
        screen = TestGame.Do("click Canvas/RewardsWindow/Panel/OkButton");

        Assert.Contains("Canvas/Map/Nodes", screen);
        Assert.Equal(deck + 1, Run.metaDeck.Count);
        // The picked card is appended, so it is the deck's last entry.
        Assert.Equal(picked, Run.metaDeck.Last().template.name);
        Assert.True(shards > 0);
        Assert.Equal(shards, Run.bloodShards);
        Assert.Equal((deck + 1).ToString(), Text("Canvas/Hud/DeckCount/Count"));
    }

    [Fact]
    public void AnArtifactActsInBattle()
    {
        // Without EnterBattle, the enemies and first hand are the node's own, so the target path
        // is read from the screen.
        TestGame.NewRun();
        Run.AddArtifact(Resources.Load<Artifact>("Artifacts/StraightEdge"));
        Run.AddArtifact(Resources.Load<Artifact>("Artifacts/Pincushion"));
        string screen = TestGame.Do("click " + BattleNode());

        Assert.Contains(PlayerPath + "/Statuses/Status(Clone)#1/Icon  {Icons/Statuses/Surge}", screen);
        Assert.Contains(PlayerPath + "/Statuses/Status(Clone)#2/Icon  {Icons/Statuses/Endurance}", screen);
        // Pincushion: the attack played draws an attack card at once.
        screen = Play("Strike", Regex.Match(screen, @"Canvas/Units/Enemies/\w+").Value);
        // Playing Strike leaves 4 cards, and Pincushion's draw brings the hand back to 5, with the
        // new card last.
        Assert.Equal(5, HandNames(screen).Length);
        Assert.Equal("Strike", HandNames(screen).Last());
    }

    [Fact]
    public void ContinuingMidBattleRestoresPilesBloodStatusesEnemiesAndCardTexts()
    {
        // The Bandit's Wealthy gives it Block as it attaches; Stuttering Skull adds a hit to Strike+'s text.
        TestGame.NewRun();
        Run.AddArtifact(Resources.Load<Artifact>("Artifacts/StutteringSkull"));
        Run.AddCard(AssetLookup.GetCard("Strike+"));
        Run.pendingBattlePreset = Resources.Load<BattlePreset>("Presets/Bandits");
        Run.tutorialHooks = new TutorialHooks();
        // Playing Hex and Defend gives the saved battle a status, Block, spent blood and a discard
        // pile to restore.
        DrawFirst("Hex", "Strike+", "Defend");
        TestGame.Do("click " + BattleNode());
        Play("Hex", "Canvas/Units/Enemies/Bandit");
        Play("Defend");
        string before = BattleView(TestGame.Do("screen")) + Piles();

        // Saves and returns to the menu; Continue then rebuilds the battle from that save in the
        // same session.
        TestGame.Do("click Canvas/RunMenuButton", "click Canvas/RunMenuOverlay(Clone)/Panel/SaveAndBackButton");
        string screen = TestGame.Do("click Canvas/Menu/MainMenu/MainButtons/ContinueButton");

        Assert.Equal(before, BattleView(screen) + Piles());
        // Killed, the Bandit pays its 20 shards on top of the battle's 20.
        Object.FindFirstObjectByType<BattleManager>().unitManager.enemies[0].currentBlood = 1;
        Play("Strike+", "Canvas/Units/Enemies/Bandit");
        Assert.Equal("40", Text("Canvas/RewardsWindow/Panel/Shards/Amount"));
    }

    [Fact]
    public void ABloodPriceThatKillsThePlayerEndsTheRun()
    {
        EnterBattle();
        SharedConfig.Instance.Debug.StatsEndpointUrl = null;
        // Lets Defend's blood price of 1 take the player's last blood.
        PlayerSettingsManager.Instance.Settings.allowDyingFromBloodPrice = true;
        Object.FindFirstObjectByType<BattleManager>().unitManager.player.currentBlood = Run.currentBlood = 1;
        System.IO.TextWriter stderr = System.Console.Error;
        var errors = new System.IO.StringWriter();
        // stderr is captured while the card is played, so an exception logged on the way to the
        // menu fails the test. It is restored before the asserts.
        System.Console.SetError(errors);

        string screen = Play("Defend");
        System.Console.SetError(stderr);
        Assert.DoesNotContain("Exception", errors.ToString());
        Assert.Contains("Canvas/Menu/MainMenu/MainButtons/PlayButton", screen);
        Assert.Null(SaveManager.Instance.Load());
    }

    [Fact]
    public void ContinuingRightAfterTheBattleStartsKeepsTheCardFlashedAtTheTurnStart()
    {
        // NewRun returns the run's folder, which Restart is given to start the game again from it.
        string dir = TestGame.NewRun();
        Run.AddArtifact(Resources.Load<Artifact>("Artifacts/TheVoices"));
        // The view is taken as soon as the battle opens, before any player action, so it includes
        // what TheVoices did at the first turn's start.
        string before = BattleView(TestGame.Do("click " + BattleNode())) + Piles();

        TestGame.Restart(dir);
        string screen = TestGame.Do("click Canvas/Menu/MainMenu/MainButtons/ContinueButton");

        Assert.Equal(before, BattleView(screen) + Piles());
    }

    /// <summary>
    /// The deck ids in the draw pile (in draw order), the hand and the discard pile.
    /// </summary>
    static string Piles()
    {
        // The draw pile keeps its order because it decides the next draws. Hand and discard ids
        // are sorted, since only which cards they hold must survive a reload.
        BattleCardManager cards = Object.FindFirstObjectByType<BattleManager>().cardManager;
        var hand = cards.handLayout.cardContainer.GetComponentsInChildren<CardView>().Select(c => c.runtimeCard.id).OrderBy(i => i);
        return string.Join(",", cards.drawPile.cards.Select(c => c.runtimeCard.id)) + "|" + string.Join(",", hand)
            + "|" + string.Join(",", cards.discardPile.cards.Select(c => c.runtimeCard.id).OrderBy(i => i));
    }

    /// <summary>
    /// The units, piles and hand as shown, in an order that does not depend on the hand's layout.
    /// </summary>
    static string BattleView(string screen)
    {
        // Keeps only unit, battle and HUD blood lines, drops the Card(Clone) numbering and sorts
        // the lines, so two hands holding the same cards in a different layout order compare
        // equal.
        var lines = screen.Split('\n').Where(l => l.StartsWith("Canvas/Units") || l.StartsWith("Canvas/Battle/") || l.StartsWith("Canvas/Hud/Resources/Blood"));
        return string.Join("\n", lines.Select(l => Regex.Replace(l, @"Card\(Clone\)#\d+", "Card")).OrderBy(l => l));
    }

    [Fact]
    public void TheTutorialShowsItsTextsAndAdvancesOnClicksAndActions()
    {
        TestGame.NewRun(tutorial: true);
        const string Text1 = "Canvas/TutorialOverlay(Clone)/Texts/TutorialText(Clone)";
        Assert.StartsWith("Welcome!", Text(Text1));
        // While the overlay is up, clicks on the map beneath it are refused as covered.
        Assert.EndsWith("covered by Canvas/TutorialOverlay(Clone)", Refused("click " + BattleNode()));
        // The refused click left the pointer where it was: no node tooltip.
        Assert.DoesNotContain("TextTooltip", TestGame.Do("wait 1"));

        TestGame.Do("click Canvas/TutorialOverlay(Clone)");
        Assert.StartsWith("Click the battle node", Text(Text1));

        string screen = TestGame.Do("click " + BattleNode());
        Assert.StartsWith("Your hand.", Text(Text1));
        // The tutorial's first hand is fixed, with Duality first.
        Assert.Equal(new[] { "Duality", "Strike", "Defend", "Strike", "Defend" }, HandNames(screen));
        // End turn stays disabled while the tutorial waits for a card to be played.
        Assert.Contains("EndTurnButton  [-]", screen);

        TestGame.Do("click Canvas/TutorialOverlay(Clone)");
        Assert.StartsWith("Play a card", Text(Text1));
        // Duality opens a choice instead of taking a target. The loop below cancels it both ways
        // and picks it up again each time.
        TestGame.Do("click Canvas/Battle/Hand/Cards/Card(Clone)#1");
        // A right click, or a left click on the battle's ground, puts Duality back in the hand unpaid.
        foreach (string cancel in new[] { "rightclick", "click" })
        {
            Assert.Equal("Duality", HandNames(TestGame.Do(cancel))[0]);
            Assert.Null(GameHost.Find("Canvas/Choices"));
            Assert.Equal("100 / 100", Text("Canvas/Hud/Resources/Blood"));
            TestGame.Do("click Canvas/Battle/Hand/Cards/Card(Clone)#1");
        }
        // The second choice gives 20 Block.
        TestGame.Do("click Canvas/Choices/ChoiceCards/Card(Clone)#2");
        Assert.Equal("20", Text(PlayerPath + "/Shield/Text"));
        Assert.StartsWith("When you are done, end your turn", Text(Text1));

        EndTurn();
        Assert.StartsWith("Above each enemy is its intention", Text(Text1));
        TestGame.Do("click Canvas/TutorialOverlay(Clone)");
        Assert.StartsWith("Defeat the enemy", Text(Text1));
        Object.FindFirstObjectByType<BattleManager>().unitManager.enemies[0].currentBlood = 1;
        Play("Strike", "Canvas/Units/Enemies/Husk");
        Assert.StartsWith("Pick a card", Text(Text1));

        // The rest of the one-floor map, in its fixed order: event, elite, shop, rest and boss.
        TestGame.Do("click Canvas/RewardsWindow/Panel/OkButton");
        Assert.StartsWith("Events offer choices", Text(Text1));
        // The elite's battle draws two Strikes first: one is played into the Gargoyle's Block,
        // then the second kills it once its blood is set to 1.
        DrawFirst("Strike", "Strike");
        TestGame.Do("click Canvas/TutorialOverlay(Clone)", "click Canvas/Map/Nodes/MapNode(Clone)#3", "wait 3");
        TestGame.Do("click Canvas/EventWindow/Choices/EventChoiceButton(Clone)#1");
        Assert.StartsWith("Elite enemies", Text(Text1));
        // The event choice is kept in the meta save while the tutorial lasts.
        Assert.NotEmpty(MetaSaveManager.Instance.Data.selectedChoiceGuids);

        TestGame.Do("click Canvas/Map/Nodes/MapNode(Clone)#4");
        Assert.StartsWith("An elite.", Text(Text1));
        TestGame.Do("click Canvas/TutorialOverlay(Clone)");
        Assert.StartsWith("This one starts with Block", Text(Text1));
        TestGame.Do("click Canvas/TutorialOverlay(Clone)");
        Play("Strike", "Canvas/Units/Enemies/Gargoyle");
        Object.FindFirstObjectByType<BattleManager>().unitManager.enemies[0].currentBlood = 1;
        Play("Strike", "Canvas/Units/Enemies/Gargoyle");

        TestGame.Do("click Canvas/RewardsWindow/Panel/OkButton");
        Assert.StartsWith("The shop sells", Text(Text1));
        // The shop is closed without buying anything, and the tutorial moves on to rest sites.
        TestGame.Do("click Canvas/TutorialOverlay(Clone)", "click Canvas/Map/Nodes/MapNode(Clone)#5", "click Canvas/ShopWindow/CloseButton");
        Assert.StartsWith("Rest sites", Text(Text1));
        TestGame.Do("click Canvas/Map/Nodes/MapNode(Clone)#6");
        Assert.StartsWith("Pick one action", Text(Text1));
        TestGame.Do("click Canvas/RestWindow/HealButton");
        Assert.StartsWith("The boss waits", Text(Text1));

        TestGame.Do("click Canvas/Map/Nodes/MapNode(Clone)#7");
        Assert.StartsWith("The boss.", Text(Text1));
        TestGame.Do("click Canvas/TutorialOverlay(Clone)");
        Object.FindFirstObjectByType<BattleManager>().unitManager.enemies[0].currentBlood = 1;
        Play("Strike", "Canvas/Units/Enemies/Warden");

        // Winning the boss ends the run as a victory: back to the menu, the tutorial's choices forgotten.
        screen = TestGame.Do("click Canvas/RewardsWindow/Panel/OkButton");
        Assert.Contains("Canvas/Menu/MainMenu/MainButtons/PlayButton  [*]", screen);
        // Winning the tutorial clears its remembered choices.
        Assert.Empty(MetaSaveManager.Instance.Data.selectedChoiceGuids);
    }

    // Rules and branches of the battle hub those jobs rest on.

    [Fact]
    public void ASleepingEnemySkipsItsTurnAndAnEchoingOneActsTwice()
    {
        EnterBattle();
        RuntimeBattleUnit ghoul = Object.FindFirstObjectByType<BattleManager>().unitManager.enemies[0];

        // With Sleep at 1 the Ghoul does nothing and its intention stays at 6 instead of moving on
        // to 4.
        ghoul.ApplyStatus(Resources.Load<Status>("Statuses/Sleep"), 1);
        EndTurn();
        Assert.Equal("100/100", Text(PlayerPath + "/BloodBar/Blood"));
        Assert.Equal("6", Text(GhoulPath + "/Intention/Value"));

        ghoul.ApplyStatus(Resources.Load<Status>("Statuses/Echo"), 1);
        EndTurn();
        // Echo makes the 6 land twice: 100 - 6 - 6 = 88. No blood price is paid, since no card was
        // played.
        Assert.Equal("88/100", Text(PlayerPath + "/BloodBar/Blood"));
    }

    [Fact]
    public void AGrowingStatusGainsAStackEachTurnAndKeepsActing()
    {
        EnterBattle();
        Object.FindFirstObjectByType<BattleManager>().unitManager.player.ApplyStatus(Resources.Load<Status>("Statuses/Unstoppable"), 1);

        EndTurn();
        // One stack became 2 after a single turn.
        Assert.Equal("2", Text(PlayerPath + "/Statuses/Status(Clone)/Stacks"));
        Play("Defend");
        // Five cards after playing Defend is one more than the 4 it would leave, so the status
        // still acts on the second turn.
        Assert.Equal(5, HandNames(GameHost.Screen()).Length);
    }

    [Fact]
    public void AWinWithoutRewardsGoesStraightBackToTheMap()
    {
        EnterBattle();
        Run.winWithoutRewards = true;
        int deck = Run.metaDeck.Count;
        // ToxicBlood's 1 for the blood price kills it before Strike lands on the dead enemy.
        Object.FindFirstObjectByType<BattleManager>().unitManager.enemies[0].currentBlood = 1;

        string screen = Play("Strike", GhoulPath);
        Assert.DoesNotContain("RewardsWindow", screen);
        Assert.Contains("Canvas/Map/Nodes", screen);
        // Neither a card nor shards are added: the deck size is unchanged and shards are still 0.
        Assert.Equal((deck, 0), (Run.metaDeck.Count, Run.bloodShards));
    }

    [Fact]
    public void ContinuingFromTheRewardsScreenOffersTheSameRewards()
    {
        EnterBattle();
        // ToxicBlood's 1 for the blood price kills it before Strike lands on the dead enemy.
        Object.FindFirstObjectByType<BattleManager>().unitManager.enemies[0].currentBlood = 1;
        string rewards = Rewards(Play("Strike", GhoulPath));

        TestGame.Do("click Canvas/RunMenuButton", "click Canvas/RunMenuOverlay(Clone)/Panel/SaveAndBackButton");
        string screen = TestGame.Do("click Canvas/Menu/MainMenu/MainButtons/ContinueButton");

        // Makes sure three reward cards were on screen, so the equality below compares a full
        // rewards window.
        Assert.Contains("Cards/Card(Clone)#3/Name", rewards);
        Assert.Equal(rewards, Rewards(screen));
    }

    static string Rewards(string screen)
    {
        return string.Join("\n", screen.Split('\n').Where(l => l.StartsWith("Canvas/RewardsWindow")));
    }

    [Fact]
    public void ATutorialDefeatShowsTheDeathWindowInsteadOfEndingTheRun()
    {
        TestGame.NewRun(tutorial: true);
        // Dismisses the welcome text, enters the first battle and dismisses the hand text, so
        // cards can be played.
        TestGame.Do("click Canvas/TutorialOverlay(Clone)", "click " + BattleNode(), "click Canvas/TutorialOverlay(Clone)");
        Play("Strike", "Canvas/Units/Enemies/Husk");
        RuntimeBattleUnit player = Object.FindFirstObjectByType<BattleManager>().unitManager.player;
        player.currentBlood = Run.currentBlood = 1;
        // With no Block and 1 blood, the Husk's attack at the end of the turn defeats the player.
        player.shield = 0;

        string screen = EndTurn();
        Assert.Contains("Canvas/TutorialDeathWindow(Clone)/Message  \"" + SharedConfig.Instance.Tutorial.DeathMessage, screen);
        // The run is still a tutorial run after the defeat.
        Assert.True(Run.isTutorial);
    }
}
