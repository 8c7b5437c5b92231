// A stand-in for the Unity engine (not the engine): the UI event system and its raycasts.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>The UI event system: raycasts against graphics under canvases.</summary>
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_Current;

        /// <summary>The current event system; one is created (kept across scenes) when none exists.</summary>
        public static EventSystem current
        {
            get
            {
                // When no event system exists, this stub makes one on a new object kept across
                // scenes. In Unity, current gives null until an EventSystem is enabled.
                if (s_Current == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
            set => s_Current = value;
        }

        private void Awake()
        {
            if (s_Current == null) s_Current = this;
        }

        /// <summary>True when a raycast target lies under Input.mousePosition.</summary>
        public bool IsPointerOverGameObject()
        {
            // This stub raycasts at Input.mousePosition on every call, checking every Graphic
            // directly without raycasters or an input module. Unity instead asks the current input
            // module about the pointer's last raycast and gives false when there is no module.
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }

        /// <summary>Fills raycastResults with the active raycast-target graphics under the position, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            var hits = new List<(Graphic g, int order, List<int> path)>();
            foreach (var g in Graphic.All)
            {
                if (!g.raycastTarget || !g.isActiveAndEnabled || !Contains(g, eventData.position)) continue;
                Canvas canvas = g.GetComponentInParent<Canvas>();
                if (canvas == null || !PassesFilters(g, eventData.position)) continue;
                hits.Add((g, canvas.rootCanvas.sortingOrder, HierarchyPath(g.transform)));
            }
            hits.Sort((a, b) => a.order != b.order ? b.order.CompareTo(a.order) : ComparePaths(b.path, a.path));
            foreach (var h in hits)
            {
                raycastResults.Add(new RaycastResult { gameObject = h.g.gameObject });
            }
        }

        private static bool Contains(Graphic g, Vector2 position)
        {
            RectTransform rt = g.rectTransform;
            Vector3 local = rt.InverseTransformPoint(new Vector3(position.x, position.y, 0f));
            Rect r = rt.rect;
            Vector4 pad = g.raycastPadding;
            return local.x >= r.xMin + pad.x && local.x <= r.xMax - pad.z && local.y >= r.yMin + pad.y && local.y <= r.yMax - pad.w;
        }

        private static bool PassesFilters(Graphic g, Vector2 position)
        {
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                foreach (var c in t.GetComponents<Component>())
                {
                    if (c is Behaviour b && !b.enabled) continue;
                    if (c is CanvasGroup group)
                    {
                        if (!group.blocksRaycasts) return false;
                    }
                    else if (c is ICanvasRaycastFilter filter && !filter.IsRaycastLocationValid(position, null))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static List<int> HierarchyPath(Transform t)
        {
            var path = new List<int>();
            for (; t.parent != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            path.Insert(0, GameObject.live.IndexOf(t.gameObject));
            return path;
        }

        private static int ComparePaths(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
            {
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            }
            return a.Count.CompareTo(b.Count);
        }
    }
}
