// A stand-in for the Unity engine (not the engine): tween settings, callbacks and sequence building.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Chained settings of a tween and the sequence builders.</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>Sets the easing curve.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        /// <summary>Kills the tween when <paramref name="gameObject"/> is destroyed.</summary>
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween { t.link = gameObject; t.linked = true; return t; }

        /// <summary>Waits before starting; inside a sequence it shifts the insert position.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        /// <summary>True: moves with unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }

        /// <summary>Sets the target that DOKill, DOComplete and DOTween.Kill look for.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

        /// <summary>Sets the id that DOTween.Kill looks for.</summary>
        public static T SetId<T>(this T t, object objectId) where T : Tween { t.id = objectId; return t; }

        /// <summary>Called at the natural end or on Complete, before OnKill.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Called once when the tween is killed or ends.</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        /// <summary>Adds a tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }

        /// <summary>Adds a tween at the position of the last added tween.</summary>
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastInsert, t); return s; }

        /// <summary>Adds a tween at an absolute position.</summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }

        /// <summary>Adds a callback at the end of the sequence.</summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.AddCallback(s.duration, callback); return s; }

        /// <summary>Adds a callback at an absolute position.</summary>
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.AddCallback(atPosition, callback); return s; }

        /// <summary>Lengthens the sequence by an empty interval.</summary>
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
    }
}
