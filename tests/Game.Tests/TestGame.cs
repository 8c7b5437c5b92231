using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a fresh game: a new save folder, a reset engine, a fixed engine random seed (so
/// the run seed, and with it e.g. the tutorial elite's artifact, is the same on every machine) and
/// reset game statics (the lazy singletons and asset caches), then boots as the host does.
/// </summary>
public static class TestGame
{
    /// <summary>
    /// Resets everything and returns the test's own persistentDataPath folder.
    /// </summary>
    public static string Reset()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
        Player.Reset();
        UnityEngine.Random.InitState(1);
        foreach (var type in typeof(GameManager).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters)
                continue;
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        return dir;
    }

    /// <summary>
    /// A fresh game booted to the main menu, as the host starts it.
    /// </summary>
    public static string Start()
    {
        string dir = Reset();
        GameHost.Start();
        return dir;
    }

    /// <summary>
    /// A fresh engine and game over the save folder DIR, booted to the menu with the demo intro
    /// dismissed, as when the host is started again.
    /// </summary>
    public static void Restart(string dir)
    {
        Reset();
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
        GameHost.Start();
        Do("click Canvas/Menu/DemoIntro/OkButton");
    }

    /// <summary>
    /// A fresh game with a run started through the menu: "Wrath", or the tutorial class when the
    /// tutorial toggle is left on. Returns the test's save folder.
    /// </summary>
    public static string NewRun(bool tutorial = false)
    {
        string dir = Start();
        Do("click Canvas/Menu/DemoIntro/OkButton", "click Canvas/Menu/MainMenu/MainButtons/PlayButton");
        if (!tutorial)
            Do("click Canvas/Menu/MainMenu/ClassSelection/TutorialToggle");
        Do("click Canvas/Menu/MainMenu/ClassSelection/StartButton");
        return dir;
    }

    /// <summary>
    /// Runs host commands (one per line) and returns the screen after them.
    /// </summary>
    public static string Do(params string[] commands)
    {
        foreach (var command in commands)
            GameHost.Execute(command);
        return GameHost.Screen();
    }
}
