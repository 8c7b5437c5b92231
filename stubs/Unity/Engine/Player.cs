// A stand-in for the Unity engine (not the engine): the harness that plays the Unity player's part (boot, frames, reset).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives the stand-in: start-up methods, scene and resource registration, and the frame loop over simulated time
    /// (input, Start, Update, coroutines, tweens, LateUpdate, Canvas.preWillRenderCanvases, destroys, scene load).
    /// </summary>
    public static class Player
    {
        private static readonly RuntimeInitializeLoadType[] stages =
        {
            RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
            RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad, RuntimeInitializeLoadType.AfterSceneLoad,
        };
        private static bool quitSent;

        /// <summary>Set by Application.Quit; the host stops its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The live root GameObjects (no parent, not prefab assets), in creation order.</summary>
        public static IReadOnlyList<GameObject> RootObjects => GameObject.live.Where(g => g.transform.parent == null).ToList();

        /// <summary>Runs every [RuntimeInitializeOnLoadMethod] static method (any visibility) of the assemblies, by stage.</summary>
        public static void Boot(params Assembly[] assemblies)
        {
            var methods = assemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, attr: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(x => x.attr != null)
                .OrderBy(x => Array.IndexOf(stages, x.attr.loadType))
                .ToList();
            foreach (var (m, _) in methods) m.Invoke(null, null);
        }

        /// <summary>SceneManager.LoadScene(name) runs <paramref name="build"/> at the end of the frame.</summary>
        public static void RegisterScene(string name, Action build) => SceneManager.builders[name] = build;

        /// <summary>Resources.Load(path) returns <paramref name="obj"/>; a GameObject becomes a prefab asset (out of the scene).</summary>
        public static void RegisterResource(string path, Object obj) => Resources.Register(path, obj);

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Input.BeginFrame();
            List<Behaviour> behaviours = LiveBehaviours();
            foreach (Behaviour b in behaviours)
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (Behaviour b in behaviours)
                if (b.started && b.isActiveAndEnabled && !b.destroyed) b.Send("Update");
            Coroutine.RunAll();
            DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (Behaviour b in LiveBehaviours())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) b.Send("LateUpdate");
            Canvas.RaisePreWillRender();
            Object.ProcessDestroys();
            if (SceneManager.pending != null) SceneManager.LoadPending();
            if (QuitRequested && !quitSent)
            {
                quitSent = true;
                foreach (Behaviour b in LiveBehaviours()) b.Send("OnApplicationQuit");
            }
        }

        private static List<Behaviour> LiveBehaviours()
            => GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Behaviour>()).ToList();

        /// <summary>
        /// Runs frames until nothing is pending after two frames in a row (so one-frame yields finish): no tween, scene
        /// load, destroy, Start to run, or coroutine waiting on a timer or an operation; or until the frame that ends
        /// after a quit request.
        /// Returns the number of frames run.
        /// </summary>
        public static int RunUntilIdle(int maxFrames = 6000)
        {
            int frames = 0, quiet = 0;
            while (frames < maxFrames && !quitSent && quiet < 2)
            {
                RunFrame();
                frames++;
                quiet = Idle ? quiet + 1 : 0;
            }
            return frames;
        }

        private static bool Idle => DOTween.ActiveTweenCount == 0 && SceneManager.pending == null && Object.pendingDestroys.Count == 0
            && !Coroutine.Waiting && !LiveBehaviours().Any(b => !b.started && b.isActiveAndEnabled);

        /// <summary>
        /// For tests: kills every tween, destroys every object (sending OnDisable/OnDestroy), and forgets scenes,
        /// registered and loaded resources, coroutines, input, time and the quit request.
        /// </summary>
        public static void Reset()
        {
            DOTween.KillAll(false);
            foreach (GameObject go in GameObject.live.Where(g => g.transform.parent == null).ToList()) go.DestroyNow();
            GameObject.live.Clear();
            Object.pendingDestroys.Clear();
            Coroutine.Clear();
            Resources.Clear();
            SceneManager.Clear();
            Canvas.ClearHandlers();
            Input.Clear();
            Time.frameCount = 0;
            QuitRequested = false;
            quitSent = false;
        }
    }
}
