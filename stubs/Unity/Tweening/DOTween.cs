// A stand-in for the Unity engine (not the engine): the tween list, its creators and the per-frame step.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Holds the root tweens and moves them over simulated time once per frame.</summary>
    public static class DOTween
    {
        /// <summary>The root tweens in creation order (nested tweens are removed when added to a sequence).</summary>
        internal static readonly List<Tween> tweens = new();

        /// <summary>How many root tweens are alive; the frame loop reads it to decide idleness.</summary>
        internal static int ActiveTweenCount => tweens.Count;

        /// <summary>Creates an empty sequence; it starts on the next Tick.</summary>
        public static Sequence Sequence()
        {
            var s = new Sequence();
            tweens.Add(s);
            return s;
        }

        /// <summary>Tweens a float read through <paramref name="getter"/> and written through <paramref name="setter"/>.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Tweener.Make(null, () => getter(), v => setter(v), endValue, duration, Tweener.Lerp);

        /// <summary>Kills (or completes, then kills) the root tweens whose target or id is the given object.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = Find(targetOrId);
            foreach (var t in found)
                t.Kill(complete);
            return found.Count;
        }

        /// <summary>Kills every tween (completing it first when asked). Tweens that callbacks create meanwhile
        /// are dropped without callbacks, so the list is empty afterwards (the harness reset relies on it).</summary>
        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            foreach (var t in all)
                t.Kill(complete);
            foreach (var t in tweens)
                t.active = false;
            tweens.Clear();
            return all.Length;
        }

        /// <summary>Pool sizing in the real library; nothing to do here.</summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

        /// <summary>The root tweens whose target or id is the given object.</summary>
        internal static List<Tween> Find(object targetOrId)
            => tweens.FindAll(t => ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId));

        /// <summary>
        /// One frame: each root tween that existed before the call moves by the delta time of its update type.
        /// A tween whose linked GameObject or Unity target is destroyed is killed instead; a tween that throws
        /// is logged and killed, and the others go on.
        /// </summary>
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                try
                {
                    if ((t.linked && t.link == null) || (t.target is UnityEngine.Object o && o == null))
                        t.KillNow();
                    else
                        t.Advance(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    t.KillNow();
                }
            }
        }
    }
}
