// A stand-in for the Unity engine (not the engine): the base of everything attached to a GameObject.
using System;

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject go;

        /// <summary>The GameObject this component is attached to.</summary>
        public GameObject gameObject => go;

        /// <summary>The Transform of the GameObject.</summary>
        public Transform transform => go.transform;

        /// <summary>The first component of type T on the same GameObject.</summary>
        public T GetComponent<T>() => go.GetComponent<T>();

        /// <summary>The first component of the given type on the same GameObject.</summary>
        public Component GetComponent(Type type) => go.GetComponent(type);

        /// <summary>All components of type T on the same GameObject.</summary>
        public T[] GetComponents<T>() => go.GetComponents<T>();

        /// <summary>The first T on the GameObject or its descendants, on active objects unless asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        /// <summary>Every T on the GameObject and its descendants, on active objects unless asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        /// <summary>The first T on the GameObject or its parents, on active objects unless asked.</summary>
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    }
}
