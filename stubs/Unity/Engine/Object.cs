// A stand-in for the Unity engine (not the engine): the base of every engine object, its "fake null", Destroy and Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of engine objects. A destroyed object compares equal to null and is false as a bool.</summary>
    public class Object
    {
        private static int nextId;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new();
        /// <summary>Objects waiting for destruction with the simulated time when they are due.</summary>
        internal static readonly List<(Object obj, float due)> pendingDestroys = new();

        private int id = ++nextId;
        private string objName = "";
        /// <summary>True once the object has really been destroyed.</summary>
        internal bool destroyed;

        /// <summary>The object's name; for a component, the name of its GameObject.</summary>
        public string name
        {
            get => this is Component c ? c.gameObject.objName : objName;
            set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
        }

        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        /// <summary>Unity equality: null and destroyed objects are equal to null.</summary>
        public static bool operator ==(Object x, Object y)
        {
            if (ReferenceEquals(x, null)) return !Alive(y);
            if (ReferenceEquals(y, null)) return !Alive(x);
            return ReferenceEquals(x, y);
        }

        /// <summary>Negation of ==.</summary>
        public static bool operator !=(Object x, Object y) => !(x == y);

        /// <summary>True when the object exists and is not destroyed.</summary>
        public static implicit operator bool(Object exists) => Alive(exists);

        /// <summary>Same rule as ==.</summary>
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);

        /// <summary>Hash of the instance id.</summary>
        public override int GetHashCode() => id;

        /// <summary>Destroys the object at the end of the frame, or <paramref name="t"/> seconds later.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!ReferenceEquals(obj, null)) pendingDestroys.Add((obj, Time.realtimeSinceStartup + t));
        }

        /// <summary>Keeps the root of the object's GameObject alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = (target as GameObject)?.transform ?? ((Component)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.dontDestroy = true;
        }

        /// <summary>The first component of type T on an active live GameObject.</summary>
        public static T FindFirstObjectByType<T>() where T : Object
        {
            foreach (var go in GameObject.live.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.comps)
                    if (c is T found) return found;
            }
            return null;
        }

        /// <summary>
        /// Clones a GameObject (or the GameObject of a component, returning the matching component) under
        /// <paramref name="parent"/> keeping local values, or a ScriptableObject as a deep copy of its serialized data.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            return (T)(original switch
            {
                GameObject g => GameObject.Clone(g, g, parent),
                Component c => GameObject.Clone(c.gameObject, c, parent),
                ScriptableObject so => ScriptableObject.Clone(so),
                _ => original.CloneOther(),
            });
        }

        private Object CloneOther()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            return copy;
        }

        /// <summary>Calls the parameterless method <paramref name="message"/> of the most-derived type (any visibility).
        /// An exception is logged and does not stop the caller, as in the engine.</summary>
        internal void Send(string message)
        {
            Type type = GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>Destroys the objects whose time has come; repeats while destruction schedules more that are due.</summary>
        internal static void ProcessDestroys()
        {
            while (true)
            {
                float now = Time.realtimeSinceStartup;
                var due = pendingDestroys.Where(p => p.due <= now).ToList();
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => p.due <= now);
                foreach (var p in due) p.obj.DestroyNow();
            }
        }

        /// <summary>Destroys at once: a GameObject with its children and components, a component, or any other object.</summary>
        internal void DestroyNow()
        {
            if (destroyed) return;
            switch (this)
            {
                case GameObject go:
                    go.DestroyTree();
                    break;
                case Transform:
                    break;
                case Component c:
                    if (c is Behaviour b)
                    {
                        b.Sleep();
                        if (b.awoken) b.Send("OnDestroy");
                    }
                    c.gameObject.comps.Remove(c);
                    destroyed = true;
                    break;
                default:
                    destroyed = true;
                    break;
            }
        }
    }
}
