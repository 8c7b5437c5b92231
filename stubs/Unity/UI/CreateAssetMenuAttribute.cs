// A stand-in for the Unity engine (not the engine): the editor asset-menu attribute.
using System;

namespace UnityEngine
{
    /// <summary>Puts a ScriptableObject type into the editor's create menu (inert).</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        /// <summary>Default file name of new assets.</summary>
        public string fileName { get; set; }
        /// <summary>Menu path.</summary>
        public string menuName { get; set; }
        /// <summary>Position in the menu.</summary>
        public int order { get; set; }
    }
}
