// A stand-in for the Unity engine (not the engine): data assets, their creation and cloning.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A data asset. Awake and OnEnable run after creation, loading and Instantiate.</summary>
    public class ScriptableObject : Object
    {
        /// <summary>Creates an instance and runs Awake and OnEnable.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>Creates an instance of the given type and runs Awake and OnEnable.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Enable();
            return so;
        }

        /// <summary>Sends Awake then OnEnable.</summary>
        internal void Enable()
        {
            Send("Awake");
            Send("OnEnable");
        }

        /// <summary>A deep copy of the serialized data (references to other engine objects kept), named "(Clone)".</summary>
        internal static ScriptableObject Clone(ScriptableObject src)
        {
            var so = (ScriptableObject)Activator.CreateInstance(src.GetType(), true);
            SerializedFields.CopyFields(src, so, o => o, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            so.name = src.name + "(Clone)";
            so.Enable();
            return so;
        }
    }
}
