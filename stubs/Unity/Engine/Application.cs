// A stand-in for the Unity engine (not the engine): application paths, version and quitting.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Platform facts of the player.</summary>
    public static class Application
    {
        /// <summary>The save folder: $GAME_PERSISTENT_DATA_PATH, else ~/.local/share/CardBattler; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "CardBattler");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The game version.</summary>
        public static string version => "0.1.0";

        /// <summary>Always false: this is a player, not the editor.</summary>
        public static bool isEditor => false;

        /// <summary>Kept only.</summary>
        public static bool runInBackground { get; set; }

        /// <summary>Asks the host to stop (Player.QuitRequested); OnApplicationQuit is sent at the end of the frame.</summary>
        public static void Quit() => Player.QuitRequested = true;
    }
}
