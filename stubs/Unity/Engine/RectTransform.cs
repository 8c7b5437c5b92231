// A stand-in for the Unity engine (not the engine): the UI transform with anchors, pivot and a rect from its parent.
namespace UnityEngine
{
    /// <summary>
    /// A Transform laid out in its parent's rect. The local position follows from anchoredPosition, the anchors and
    /// the pivot; a root canvas is the screen (Screen.width x Screen.height, centred at half the screen size).
    /// </summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f);
        private Vector2 size = new Vector2(100f, 100f), anchored;

        /// <summary>Lower-left anchor, as a fraction of the parent's rect.</summary>
        public Vector2 anchorMin { get => aMin; set => aMin = value; }

        /// <summary>Upper-right anchor, as a fraction of the parent's rect.</summary>
        public Vector2 anchorMax { get => aMax; set => aMax = value; }

        /// <summary>The pivot, as a fraction of the own rect.</summary>
        public Vector2 pivot { get => piv; set => piv = value; }

        /// <summary>Size added to the distance between the anchors.</summary>
        public Vector2 sizeDelta { get => size; set => size = value; }

        /// <summary>Position of the pivot relative to the anchor reference point.</summary>
        public Vector2 anchoredPosition { get => anchored; set => anchored = value; }

        /// <summary>Lower-left corner relative to the lower-left anchor.</summary>
        public Vector2 offsetMin
        {
            get => new Vector2(anchored.x - size.x * piv.x, anchored.y - size.y * piv.y);
            set
            {
                Vector2 d = value - offsetMin;
                size = size - d;
                anchored = anchored + new Vector2(d.x * (1f - piv.x), d.y * (1f - piv.y));
            }
        }

        /// <summary>Upper-right corner relative to the upper-right anchor.</summary>
        public Vector2 offsetMax
        {
            get => new Vector2(anchored.x + size.x * (1f - piv.x), anchored.y + size.y * (1f - piv.y));
            set
            {
                Vector2 d = value - offsetMax;
                size = size + d;
                anchored = anchored + new Vector2(d.x * piv.x, d.y * piv.y);
            }
        }

        private bool IsRootCanvas => !(parentT is RectTransform) && go.GetComponent<Canvas>() != null;

        /// <summary>The size of the rect: the parent's size between the anchors plus sizeDelta.</summary>
        private Vector2 Size
        {
            get
            {
                if (parentT is RectTransform p)
                {
                    Vector2 ps = p.Size;
                    return new Vector2(ps.x * (aMax.x - aMin.x) + size.x, ps.y * (aMax.y - aMin.y) + size.y);
                }
                return IsRootCanvas ? new Vector2(Screen.width, Screen.height) : size;
            }
        }

        /// <summary>The rect in local space (the pivot at the origin).</summary>
        public Rect rect
        {
            get
            {
                Vector2 s = Size;
                return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y);
            }
        }

        /// <summary>The anchor reference point in the parent's local space.</summary>
        private Vector2 AnchorRef
        {
            get
            {
                if (!(parentT is RectTransform p)) return Vector2.zero;
                Rect r = p.rect;
                return new Vector2(r.x + r.width * (aMin.x + (aMax.x - aMin.x) * piv.x), r.y + r.height * (aMin.y + (aMax.y - aMin.y) * piv.y));
            }
        }

        internal override Vector3 LocalPos
        {
            get
            {
                if (IsRootCanvas) return new Vector3(Screen.width / 2f, Screen.height / 2f, lp.z);
                Vector2 a = AnchorRef;
                return new Vector3(a.x + anchored.x, a.y + anchored.y, lp.z);
            }
            set
            {
                anchored = (Vector2)value - AnchorRef;
                lp = new Vector3(0f, 0f, value.z);
            }
        }

        /// <summary>The four corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            var s = (RectTransform)src;
            aMin = s.aMin;
            aMax = s.aMax;
            piv = s.piv;
            size = s.size;
            anchored = s.anchored;
        }
    }
}
