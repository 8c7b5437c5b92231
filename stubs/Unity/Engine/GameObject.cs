// A stand-in for the Unity engine (not the engine): the GameObject, its components, activation and cloning.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An object in the scene: a Transform (or RectTransform) plus components.</summary>
    public sealed class GameObject : Object
    {
        /// <summary>Every live GameObject (not destroyed, not a registered prefab asset), in creation order.</summary>
        internal static readonly List<GameObject> live = new();
        /// <summary>The components; the Transform is always first.</summary>
        internal readonly List<Component> comps = new();
        internal bool active = true;
        /// <summary>True for a registered prefab asset (and a clone under construction): never active, no messages.</summary>
        internal bool isAsset;
        internal bool dontDestroy;
        /// <summary>Types whose required components are being added, so mutual requirements end.</summary>
        private readonly HashSet<Type> requiring = new();

        /// <summary>Creates a live GameObject with a Transform and the given components.</summary>
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        private GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = new Transform { go = this };
            comps.Add(transform);
            if (!asset) live.Add(this);
        }

        /// <summary>The Transform (a RectTransform for UI objects).</summary>
        public Transform transform { get; private set; }

        /// <summary>The object's own active flag.</summary>
        public bool activeSelf => active;

        /// <summary>True when this object and all its parents are active (never for prefab assets).</summary>
        public bool activeInHierarchy => !isAsset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Activates or deactivates the object, sending OnEnable/OnDisable (and a deferred Awake) down the hierarchy.</summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            HierarchyChanged(was);
        }

        /// <summary>Adds a component of type T (and the ones it requires).</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component; Awake and OnEnable run at once when the object is active in the hierarchy.</summary>
        public Component AddComponent(Type componentType)
        {
            requiring.Add(componentType);
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null && !requiring.Contains(r.m_Type0)) AddComponent(r.m_Type0);
            requiring.Remove(componentType);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                MakeRectTransform();
                return transform;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            comps.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        /// <summary>Replaces a plain Transform by a RectTransform, keeping parent, sibling position, children and local values.</summary>
        internal void MakeRectTransform()
        {
            if (transform is RectTransform) return;
            Transform old = transform;
            var rt = new RectTransform { go = this, parentT = old.parentT };
            old.parentT?.children.Insert(old.parentT.children.IndexOf(old), rt);
            old.parentT?.children.Remove(old);
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children) child.parentT = rt;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.localPosition = old.localPosition;
            comps[0] = transform = rt;
            old.destroyed = true;
        }

        /// <summary>The first component of type T on this object.</summary>
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

        /// <summary>The first component of the given type on this object.</summary>
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>All components of type T on this object.</summary>
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        /// <summary>The first T on this object or its descendants (depth first), on active objects unless asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>Every T on this object and its descendants (depth first), on active objects unless asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.comps.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>The first T on this object or its parents, on active objects unless asked.</summary>
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.comps)
                        if (c is T found) return found;
            return default;
        }

        /// <summary>Sends Awake/OnEnable or OnDisable after a change that may have altered activeInHierarchy.</summary>
        internal void HierarchyChanged(bool was)
        {
            bool now = activeInHierarchy;
            if (now && !was) Activate();
            else if (was && !now) Deactivate();
        }

        private void Activate()
        {
            foreach (Component c in comps.ToArray())
            {
                if (!activeInHierarchy) return;
                if (c is Behaviour b && !b.destroyed) b.Wake();
            }
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.active && activeInHierarchy) child.gameObject.Activate();
        }

        private void Deactivate()
        {
            foreach (Component c in comps.ToArray())
            {
                (c as Behaviour)?.Sleep();
                if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
            }
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.active) child.gameObject.Deactivate();
        }

        /// <summary>This object and its descendants, depth first.</summary>
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));

        /// <summary>Destroys this object, its children and components now: OnDisable, then OnDestroy where Awake ran.</summary>
        internal void DestroyTree()
        {
            var tree = Tree().ToList();
            foreach (GameObject go in tree)
                foreach (Component c in go.comps.ToArray())
                {
                    (c as Behaviour)?.Sleep();
                    if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
                }
            foreach (GameObject go in tree)
                foreach (Component c in go.comps.ToArray())
                    if (c is Behaviour b && b.awoken && !b.destroyed) b.Send("OnDestroy");
            transform.parentT?.children.Remove(transform);
            foreach (GameObject go in tree)
            {
                live.Remove(go);
                go.destroyed = true;
                foreach (Component c in go.comps) c.destroyed = true;
            }
        }

        /// <summary>Turns this tree into a prefab asset: out of the live scene, root active again without any message.</summary>
        internal void MakeAsset()
        {
            foreach (GameObject go in Tree())
            {
                go.isAsset = true;
                live.Remove(go);
            }
            active = true;
        }

        /// <summary>Clones the tree of <paramref name="src"/> under <paramref name="parent"/>, remapping references inside it,
        /// then brings it live (Awake/OnEnable when active) and returns the clone of <paramref name="wanted"/>.</summary>
        internal static Object Clone(GameObject src, Object wanted, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Shell(src, map);
            var seen = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Func<Object, Object> remap = o => map.TryGetValue(o, out Object m) ? m : o;
            foreach (var pair in map)
            {
                if (pair.Key is Transform st) ((Transform)pair.Value).CopyFrom(st);
                else if (pair.Key is Component sc)
                {
                    SerializedFields.CopyFields(sc, pair.Value, remap, seen);
                    if (sc is Behaviour sb) ((Behaviour)pair.Value).enabledFlag = sb.enabledFlag;
                }
            }
            root.name = src.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            foreach (GameObject go in root.Tree())
            {
                go.isAsset = false;
                live.Add(go);
            }
            if (root.activeInHierarchy) root.Activate();
            return map[wanted];
        }

        private static GameObject Shell(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true) { active = src.active };
            if (src.transform is RectTransform) g.MakeRectTransform();
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component sc in src.comps.Skip(1))
            {
                var c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.go = g;
                g.comps.Add(c);
                map[sc] = c;
            }
            foreach (Transform child in src.transform.children)
            {
                Transform ct = Shell(child.gameObject, map).transform;
                ct.parentT = g.transform;
                g.transform.children.Add(ct);
            }
            return g;
        }
    }
}
