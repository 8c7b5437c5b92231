// A stand-in for the Unity engine (not the engine): position, rotation, scale and the parent/child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale of a GameObject, and its place in the hierarchy.</summary>
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new();
        /// <summary>Stored local position (a RectTransform keeps only z here).</summary>
        internal Vector3 lp;
        private Quaternion lr = Quaternion.identity;
        private Vector3 ls = Vector3.one;

        /// <summary>The parent, or null for a root.</summary>
        public Transform parent => parentT;

        /// <summary>Number of children.</summary>
        public int childCount => children.Count;

        /// <summary>The child at a sibling index.</summary>
        public Transform GetChild(int index) => children[index];

        /// <summary>Position relative to the parent.</summary>
        public Vector3 localPosition { get => LocalPos; set => LocalPos = value; }

        internal virtual Vector3 LocalPos { get => lp; set => lp = value; }

        /// <summary>Rotation relative to the parent.</summary>
        public Quaternion localRotation { get => lr; set => lr = value; }

        /// <summary>Scale relative to the parent.</summary>
        public Vector3 localScale { get => ls; set => ls = value; }

        /// <summary>World position.</summary>
        public Vector3 position
        {
            get => parentT == null ? LocalPos : parentT.TransformPoint(LocalPos);
            set => LocalPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        /// <summary>World rotation.</summary>
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        /// <summary>World rotation as Euler angles in degrees.</summary>
        public Vector3 eulerAngles => rotation.eulerAngles;

        /// <summary>World scale (rotation ignored).</summary>
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        /// <summary>Sets local position and rotation together.</summary>
        public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation)
        {
            LocalPos = localPosition;
            lr = localRotation;
        }

        /// <summary>Local point to world point.</summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = LocalPos + lr * Vector3.Scale(ls, position);
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        /// <summary>World point to local point.</summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(lr) * ((parentT == null ? position : parentT.InverseTransformPoint(position)) - LocalPos);
            return new Vector3(p.x / ls.x, p.y / ls.y, p.z / ls.z);
        }

        /// <summary>Sets the parent keeping the world position, rotation and scale.</summary>
        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>Sets the parent (last sibling); keeps world values or local values. Activity changes send OnEnable/OnDisable.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentT)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                ls = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            go.HierarchyChanged(was);
        }

        /// <summary>The descendant at a path of child names ("Panel/SettingsButton"), or null.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>True when this transform is parent or lies below it.</summary>
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentT)
            {
                if (t == parent) return true;
            }
            return false;
        }

        /// <summary>Index among the parent's children (for a root, among the live roots).</summary>
        public int GetSiblingIndex() => parentT == null ? GameObject.live.FindAll(g => g.transform.parentT == null).IndexOf(go) : parentT.children.IndexOf(this);

        /// <summary>Moves to a sibling index.</summary>
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(System.Math.Clamp(index, 0, parentT.children.Count), this);
        }

        /// <summary>Moves to the first sibling position.</summary>
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        /// <summary>Moves to the last sibling position.</summary>
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Copies the local values of another transform (used by Instantiate).</summary>
        internal virtual void CopyFrom(Transform src)
        {
            lp = src.lp;
            lr = src.lr;
            ls = src.ls;
        }
    }
}
