// A stand-in for the Unity engine (not the engine): the player window's size and mode.
namespace UnityEngine
{
    /// <summary>Screen size and mode; SetResolution stores what it is given.</summary>
    public static class Screen
    {
        /// <summary>Width in pixels.</summary>
        public static int width { get; private set; } = 1920;
        /// <summary>Height in pixels.</summary>
        public static int height { get; private set; } = 1080;
        /// <summary>The full-screen mode.</summary>
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        /// <summary>Sets size and mode.</summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }
    }
}
