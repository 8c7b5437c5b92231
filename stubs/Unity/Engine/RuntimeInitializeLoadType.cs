// A stand-in for the Unity engine (not the engine): when a [RuntimeInitializeOnLoadMethod] runs.
namespace UnityEngine
{
    /// <summary>The start-up stage of a [RuntimeInitializeOnLoadMethod] method.</summary>
    public enum RuntimeInitializeLoadType
    {
        /// <summary>Last stage.</summary>
        AfterSceneLoad = 0,
        /// <summary>Before the first scene.</summary>
        BeforeSceneLoad = 1,
        /// <summary>After the assemblies are loaded.</summary>
        AfterAssembliesLoaded = 2,
        /// <summary>Before the splash screen.</summary>
        BeforeSplashScreen = 3,
        /// <summary>First stage.</summary>
        SubsystemRegistration = 4,
    }
}
