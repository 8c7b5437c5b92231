/*
 * Plays menu-side jobs through host commands from boot, then reads the screen dump, the saved JSON
 * files in the test's folder and the live managers. Boot records the save folder in dir, which
 * Restart, SavedSettings and the file checks reuse, so each test must call Boot first. Listen sets
 * up a local HTTP receiver for the bug report, and Heard and Played read which audio sources are
 * playing.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu-side jobs played through the host: boot, new run, settings, collection, demo intro,
/// language, music, migrations, meta save and the bug report.
/// </summary>
public class MenuJobTests
{
    const string Menu = "Canvas/Menu/MainMenu/";
    const string Classes = Menu + "ClassSelection/";
    const string Settings = "GameManager/SettingsCanvas/SettingsWindow(Clone)/";
    const string Collection = Menu + "Collection/";
    const string BugWindow = "GameManager/BugReportCanvas/BugReportWindow(Clone)/";

    [Fact]
    public void BootShowsTheMenuWithDemoVersionAndNoContinue()
    {
        string screen = Boot();

        foreach (var label in new[] { "New Run", "Collection", "Settings", "Quit" })
            Assert.Contains($"/Text  \"{label}\"", screen);
        Assert.Contains(Menu + "Version  \"0.1.0_DEMO\"", screen);
        // No save exists yet, so the menu shows no Continue.
        Assert.DoesNotContain("Continue", screen);
    }

    [Fact]
    public void NewRunOffersOnlyWrathAndReachesTheMapWithItsDeckAndArtifacts()
    {
        Boot();
        string screen = TestGame.Do($"click {Menu}MainButtons/PlayButton", $"click {Classes}TutorialToggle");
        // Slot #1 is disabled and slot #2 can be picked, which leaves Wrath as the class.
        Assert.Contains(Classes + "Classes/ClassIconSlot(Clone)#1  [-]", screen);
        Assert.Contains(Classes + "Classes/ClassIconSlot(Clone)#2  [*]", screen);
        Assert.Contains(Classes + "ClassName  \"Wrath\"", screen);

        screen = TestGame.Do($"click {Classes}StartButton");

        RunData run = GameManager.Instance.runData;
        Assert.Contains("Canvas/Map/Nodes/MapNode(Clone)#1/Icon  {Start}", screen);
        Assert.Equal("Wrath", run.characterClass.name);
        // The run begins with the class's starting deck in order and its two artifacts, Redemption
        // then Judgement.
        Assert.Equal(run.characterClass.StartingDeck, run.metaDeck.Select(c => c.template));
        Assert.Equal(new[] { run.characterClass.Redemption, run.characterClass.Judgement }, run.artifacts.Select(a => a.template));
        Assert.Contains($"Canvas/Hud/DeckCount/Count  \"{run.characterClass.StartingDeck.Count}\"", screen);
        // Here dir is the field Boot set, and the run is saved as soon as it starts.
        Assert.True(File.Exists(Path.Combine(dir, "Saves", "current_save.json")));
    }

    [Fact]
    public void SettingsChangeIsSavedAndAppliedAndDefaultResets()
    {
        Boot();
        TestGame.Do($"click {Menu}MainButtons/SettingsButton");
        // Sets music to 30 and resolution to 1280 x 720, and toggles mute on, in one batch.
        string screen = TestGame.Do($"set {Settings}Music/Value 30", $"set {Settings}Resolution/Value 1280 x 720", $"click {Settings}Mute/Value");

        Assert.Contains(Settings + "Mute/Value  (on)", screen);
        JObject saved = SavedSettings();
        Assert.Equal((30, true, 1280), (saved.Value<int>("musicVolume"), saved.Value<bool>("mute"), saved.Value<int>("resolutionWidth")));
        Assert.Equal((1280, 720), (UnityEngine.Screen.width, UnityEngine.Screen.height));
        // While muted, every music source plays at volume 0 whatever the slider says.
        Assert.All(MusicSources(), s => Assert.Equal(0f, s.volume));

        // Default restores music 100, no mute and a width of 1920.
        screen = TestGame.Do($"click {Settings}DefaultButton");

        Assert.Contains(Settings + "Music/Value  (100)", screen);
        saved = SavedSettings();
        Assert.Equal((100, false), (saved.Value<int>("musicVolume"), saved.Value<bool>("mute")));
        Assert.Equal(1920, UnityEngine.Screen.width);
        Assert.Equal(1f, MusicSources()[0].volume);
    }

    [Fact]
    public void CollectionFiltersAndSortsTheCardsItShows()
    {
        Boot();
        string screen = TestGame.Do($"click {Menu}MainButtons/CollectionButton");
        // All 9 cards show before any filter is set.
        Assert.Contains(Collection + "Toolbar/Count  \"9 / 9 cards\"", screen);

        // The type filter is set by the enum's int value, and sort option 3 orders the three
        // attacks as Strike, Rend, Duality.
        screen = TestGame.Do($"set {Collection}Toolbar/TypeFilter {(int)CardTypeFilter.Attack}", $"set {Collection}Toolbar/Sort 3");

        Assert.Contains(Collection + "Toolbar/Count  \"3 / 9 cards\"", screen);
        Assert.Equal(new[] { "Strike", "Rend", "Duality" }, CardNames(screen));

        // Picking the second class label adds a Wrath filter on top of the attack filter, which
        // leaves only Rend.
        screen = TestGame.Do($"click {Collection}Tabs/Classes", $"click {Collection}Content/Label(Clone)#2");
        Assert.Contains(Collection + "Toolbar/ClassFilter  <Wrath>", screen);
        Assert.Equal(new[] { "Rend" }, CardNames(screen));
    }

    [Fact]
    public void DemoIntroShowsOnceWithWishlistDisabled()
    {
        Boot(dismissIntro: false);
        string screen = TestGame.Do("screen");
        Assert.Contains("Canvas/Menu/DemoIntro/Body  \"Welcome to the demo.", screen);
        Assert.Contains("Canvas/Menu/DemoIntro/WishlistButton  [-]", screen);

        screen = TestGame.Do("click Canvas/Menu/DemoIntro/OkButton");
        Assert.DoesNotContain("DemoIntro", screen);

        NewRun();
        // Going back to the menu in the same session does not bring the intro back.
        screen = TestGame.Do("click Canvas/RunMenuButton", "click Canvas/RunMenuOverlay(Clone)/Panel/SaveAndBackButton");

        Assert.Contains(Menu + "MainButtons/ContinueButton/Text  \"Continue\"", screen);
        Assert.DoesNotContain("DemoIntro", screen);
    }

    [Fact]
    public void IntroLanguageChangesMenuTextsAndIsSaved()
    {
        Boot(dismissIntro: false);

        // Choosing Deutsch changes the menu at once and writes the language's int value to the
        // settings file.
        string screen = TestGame.Do("set Canvas/Menu/DemoIntro/Language Deutsch");

        Assert.Contains(Menu + "MainButtons/PlayButton/Text  \"Neuer Lauf\"", screen);
        Assert.Equal((int)Language.De, SavedSettings().Value<int>("language"));
        // After the restart the saved language is loaded, which the settings window's close text
        // shows.
        Restart();
        Assert.Equal(Language.De, LocalizationSettings.Current);
        Assert.Contains(Settings + "CloseButton/Text  \"Schließen\"", TestGame.Do($"click {Menu}MainButtons/SettingsButton"));
    }

    [Fact]
    public void MusicFollowsMenuMapAndBattle()
    {
        Boot();
        // The menu theme plays at boot, and a UI click sound is heard.
        Assert.Equal("Audio/Music/MenuTheme", Heard());
        Assert.Contains("Audio/SFX/UiClick", Played());

        NewRun();
        Assert.Equal("Audio/Music/Map", Heard());

        // Node #2 is the first node after the start; entering it here starts a battle with its own
        // music and a draw sound.
        TestGame.Do("click Canvas/Map/Nodes/MapNode(Clone)#2");
        Assert.Equal(GameState.BattleState, GameManager.Instance.CurrentGameState);
        Assert.Equal("Audio/Music/Battle", Heard());
        Assert.Contains("Audio/SFX/Draw", Played());
    }

    [Fact]
    public void OldSettingsAndRunSaveMigrateWhenTheGameLoadsThem()
    {
        Boot();
        NewRun();
        string save = Path.Combine(dir, "Saves", "current_save.json");
        // Turns the save into an older form, with no version and the class stored by name instead
        // of by GUID.
        var old = JObject.Parse(File.ReadAllText(save));
        old.Remove("version");
        var runData = (JObject)old["runData"];
        runData.Remove("characterClassGuid");
        runData["characterClassName"] = "Wrath";
        File.WriteAllText(save, old.ToString());
        // Writes a settings file at version 1 with only musicVolume set.
        File.WriteAllText(Path.Combine(dir, "Settings", "player_settings.json"), @"{ ""version"": 1, ""musicVolume"": 40 }");

        Restart();
        PlayerSettings settings = PlayerSettingsManager.Instance.Settings;
        // Loading migrates the settings to version 3, keeps volume 40 and gives language 0.
        Assert.Equal((3, 40, 0), (settings.version, settings.musicVolume, settings.language));
        string screen = TestGame.Do($"click {Menu}MainButtons/ContinueButton");

        Assert.Contains("Canvas/Map/Nodes/MapNode(Clone)#1/Icon  {Start}", screen);
        // Continue resolves the class by its name to the same asset the lookup returns.
        Assert.Same(AssetLookup.GetCharacterClass("Wrath"), GameManager.Instance.runData.characterClass);
    }

    [Fact]
    public void MetaProgressPersistsAcrossARestart()
    {
        Boot();
        SharedConfig.Instance.Debug.StatsEndpointUrl = "http://127.0.0.1:9/stats";
        NewRun();
        // Abandoning counts as a completed run, and Quit ends the session before the restart.
        TestGame.Do("click Canvas/RunMenuButton", "click Canvas/RunMenuOverlay(Clone)/Panel/AbandonRunButton", $"click {Menu}MainButtons/QuitButton");

        Restart();
        MetaSaveData meta = MetaSaveManager.Instance.Data;
        Assert.Equal((true, 1), (meta.hasPlayedBefore, meta.runsCompleted));
        Assert.True(meta.totalPlaytimeSeconds > 0);
        // Once hasPlayedBefore is set, the tutorial toggle starts off.
        Assert.Contains(Classes + "TutorialToggle  (off)", TestGame.Do($"click {Menu}MainButtons/PlayButton"));
    }

    [Fact]
    public void BugReportHotkeyOpensTheFormAndSubmitPostsIt()
    {
        // The receiver is up before boot and answers 200.
        using var listener = Listen(200, out string url);
        Boot();
        SharedConfig.Instance.Debug.DiscordWebhookUrl = url;
        NewRun();
        TestGame.Do("click Canvas/Map/Nodes/MapNode(Clone)#2");

        // The B key opens the bug report form.
        Assert.Contains(BugWindow + "SubmitButton/Text  \"Send\"", TestGame.Do("key B"));
        string screen = TestGame.Do($"set {BugWindow}Message The card vanished", $"click {BugWindow}SubmitButton");

        // Waits for the body the receiver kept; the report carries the message plus a non-empty
        // trail and combat log.
        var body = JObject.Parse(listener.Body.Result);
        Assert.Equal("The card vanished", (string)body["content"]);
        Assert.False(string.IsNullOrEmpty((string)body["trail"]));
        Assert.False(string.IsNullOrEmpty((string)body["combatLog"]));
        Assert.DoesNotContain("BugReportWindow", screen);
    }

    [Fact]
    public void FailedBugReportShowsTheFailureAndCanBeRetried()
    {
        // This receiver answers 500.
        using var listener = Listen(500, out string url);
        Boot();
        SharedConfig.Instance.Debug.DiscordWebhookUrl = url;

        TestGame.Do("key B");
        string screen = TestGame.Do($"click {BugWindow}SubmitButton");

        // After a failure the submit button stays usable, and its text starts with Failed.
        Assert.Contains(BugWindow + "SubmitButton  [*]", screen);
        Assert.Contains(BugWindow + "SubmitButton/Text  \"Failed (", screen);
    }

    /// <summary>
    /// The save folder of this test's game, set by Boot and read by Restart and the file checks.
    /// </summary>
    string dir;

    string Boot(bool dismissIntro = true)
    {
        dir = TestGame.Start();
        // When the intro is kept open, the screen is read without a click.
        return dismissIntro ? TestGame.Do("click Canvas/Menu/DemoIntro/OkButton") : GameHost.Screen();
    }

    static void NewRun()
    {
        // The tutorial is turned off before Start, as in the new run test.
        TestGame.Do($"click {Menu}MainButtons/PlayButton", $"click {Classes}TutorialToggle", $"click {Classes}StartButton");
    }

    /// <summary>
    /// A fresh engine and game over the same save folder, booted to the menu with the intro (shown
    /// once per session, over the menu) dismissed.
    /// </summary>
    void Restart() => TestGame.Restart(dir);

    JObject SavedSettings() => JObject.Parse(File.ReadAllText(Path.Combine(dir, "Settings", "player_settings.json")));

    /// <summary>
    /// Music sources are the AudioManager's child sources whose names start with Music.
    /// </summary>
    static AudioSource[] MusicSources() =>
        AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.name.StartsWith("Music")).ToArray();

    /// <summary>
    /// The sound effects playing.
    /// </summary>
    static string[] Played() =>
        AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.name.StartsWith("SFX") && s.isPlaying).Select(s => s.clip.name).ToArray();

    /// <summary>
    /// The music track playing loudest.
    /// </summary>
    static string Heard() => MusicSources().Where(s => s.isPlaying).OrderBy(s => s.volume).Last().clip.name;

    /// <summary>
    /// Keeps the screen lines that name cards in the collection content and returns their quoted
    /// text, in screen order.
    /// </summary>
    static string[] CardNames(string screen) =>
        screen.Split('\n').Where(l => l.Contains("/Content/Card(Clone)") && l.Contains("/Name  "))
            .Select(l => l.Split('"')[1]).ToArray();

    /// <summary>
    /// An HTTP receiver on a free 127.0.0.1 port that answers the first request with a status code
    /// and keeps its body.
    /// </summary>
    static Receiver Listen(int status, out string url)
    {
        // Uses the same free-port probe as the stats listener: bind port 0, read the port, then
        // free it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = $"http://127.0.0.1:{port}/bugreport/";
        var http = new HttpListener();
        http.Prefixes.Add(url);
        http.Start();
        // Only the first request is answered; its body becomes the task's result, so a test waits
        // on Body.
        return new Receiver(http, Task.Run(async () =>
        {
            var context = await http.GetContextAsync();
            string body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
            context.Response.StatusCode = status;
            context.Response.Close();
            return body;
        }));
    }

    sealed record Receiver(HttpListener Http, Task<string> Body) : IDisposable
    {
        /// <summary>
        /// Closing the listener frees the port when the test's using block ends.
        /// </summary>
        public void Dispose() => Http.Close();
    }
}
