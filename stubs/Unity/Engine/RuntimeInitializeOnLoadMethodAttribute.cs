// A stand-in for the Unity engine (not the engine): marks a static method that Player.Boot runs.
using System;

namespace UnityEngine
{
    /// <summary>The static method runs at start-up (Player.Boot), ordered by <see cref="loadType"/>.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        /// <summary>Runs at the AfterSceneLoad stage.</summary>
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }

        /// <summary>Runs at the given stage.</summary>
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) => this.loadType = loadType;

        /// <summary>The stage.</summary>
        public RuntimeInitializeLoadType loadType { get; }
    }
}
