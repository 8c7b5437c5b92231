// A stand-in for the Unity engine (not the engine): a timeline of nested tweens, intervals and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A timeline that owns the tweens added to it. Each step plays, in time order, the callbacks it passes
    /// and the nested tweens it reaches (a tween that ends at a callback's position is written first).
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> items = new();
        internal float lastInsert;
        private float reached = -1f;

        internal Sequence() { }

        /// <summary>Nests a tween at a position (shifted by its own delay); a null tween is ignored.</summary>
        internal void Add(float atPosition, Tween t)
        {
            if (t == null) return;
            DOTween.tweens.Remove(t);
            lastInsert = atPosition;
            items.Add((atPosition + t.delay, t, null));
            duration = Math.Max(duration, atPosition + t.delay + t.duration);
        }

        internal void AddCallback(float atPosition, TweenCallback callback)
        {
            items.Add((atPosition, null, callback));
            duration = Math.Max(duration, atPosition);
        }

        internal override void Goto(float pos, bool callbacks)
        {
            var order = new List<int>();
            for (int i = 0; i < items.Count; i++)
            {
                var (at, t, _) = items[i];
                if (t == null ? at > reached && at <= pos : at <= pos && reached < at + t.duration)
                    order.Add(i);
            }
            float Key(int i) => items[i].tween == null ? items[i].at : Math.Min(items[i].at + items[i].tween.duration, pos);
            order.Sort((a, b) => Key(a) != Key(b) ? Key(a).CompareTo(Key(b)) : a.CompareTo(b));
            reached = pos;
            foreach (int i in order)
            {
                if (!active) return;
                var (at, t, callback) = items[i];
                if (t == null)
                {
                    if (callbacks) Fire(callback);
                    continue;
                }
                bool ends = pos >= at + t.duration;
                t.Begin();
                t.Goto(ends ? t.duration : pos - at, callbacks);
                if (callbacks && ends) Fire(t.onComplete);
            }
        }

        /// <summary>Kills the sequence; its nested tweens become inactive with it.</summary>
        internal override void KillNow()
        {
            base.KillNow();
            foreach (var item in items)
                if (item.tween != null) item.tween.active = false;
        }
    }
}
