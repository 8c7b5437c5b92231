// A stand-in for the Unity engine (not the engine): scene loading through builders registered in code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads scenes at the end of the frame: destroys every live object not kept by DontDestroyOnLoad, runs the
    /// builder registered for the name (Player.RegisterScene), then raises <see cref="sceneLoaded"/>.
    /// </summary>
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new();
        private static string active = "";
        /// <summary>The scene to load at the end of the frame, or null.</summary>
        internal static string pending;

        /// <summary>Raised after a scene is built.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The current scene.</summary>
        public static Scene GetActiveScene() => new Scene(active);

        /// <summary>Loads the scene at the end of this frame.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;

        /// <summary>Performs the pending load.</summary>
        internal static void LoadPending()
        {
            string name = pending;
            pending = null;
            foreach (GameObject go in GameObject.live.Where(g => g.transform.parent == null && !g.dontDestroy).ToList())
                go.DestroyNow();
            active = name;
            builders[name]();
            sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single);
        }

        /// <summary>Forgets builders, the current and pending scene and the handlers (harness reset).</summary>
        internal static void Clear()
        {
            builders.Clear();
            active = "";
            pending = null;
            sceneLoaded = null;
        }
    }
}
