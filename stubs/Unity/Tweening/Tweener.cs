// A stand-in for the Unity engine (not the engine): a tween of one value from its start to an end value.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A tween that moves one value; start values are read when it starts (after its delay).</summary>
    public sealed class Tweener : Tween
    {
        private Action begin;
        private Action<float> apply;

        internal override void Startup() => begin();

        internal override void Goto(float pos, bool callbacks) => apply(pos >= duration ? 1f : Evaluate(ease, pos / duration));

        /// <summary>Creates a root tween from get() (read when it starts) to <paramref name="end"/>.</summary>
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T from = default;
            var t = new Tweener { target = target, duration = duration };
            t.begin = () => from = get();
            t.apply = p => set(p >= 1f ? end : lerp(from, end, p));
            DOTween.tweens.Add(t);
            return t;
        }

        /// <summary>Creates a cosmetic shake/punch: a fading oscillation around the start value, ending on it.</summary>
        internal static Tweener Wobble(object target, Func<Vector3> get, Action<Vector3> set, Vector3 amount, int vibrato, float duration)
        {
            Vector3 from = default;
            var t = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            t.begin = () => from = get();
            t.apply = p =>
            {
                float k = p >= 1f ? 0f : MathF.Sin(p * vibrato * MathF.PI) * (1f - p);
                set(new Vector3(from.x + amount.x * k, from.y + amount.y * k, from.z + amount.z * k));
            };
            DOTween.tweens.Add(t);
            return t;
        }

        /// <summary>Straight-line blends used by the shortcuts.</summary>
        internal static float Lerp(float a, float b, float p) => a + (b - a) * p;

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float p) => new Vector2(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p));

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));

        internal static Color Lerp(Color a, Color b, float p) => new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));

        /// <summary>Normalized blend of two rotations along the shorter way.</summary>
        internal static Quaternion Lerp(Quaternion a, Quaternion b, float p)
        {
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
            var q = new Quaternion(Lerp(a.x, s * b.x, p), Lerp(a.y, s * b.y, p), Lerp(a.z, s * b.z, p), Lerp(a.w, s * b.w, p));
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        private static float Evaluate(Ease ease, float t) => ease switch
        {
            Ease.InSine => 1f - MathF.Cos(t * MathF.PI / 2f),
            Ease.OutSine => MathF.Sin(t * MathF.PI / 2f),
            Ease.InOutSine => (1f - MathF.Cos(t * MathF.PI)) / 2f,
            Ease.InQuad => t * t,
            Ease.OutQuad => t * (2f - t),
            Ease.InOutQuad => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t),
            Ease.OutCubic => 1f - (1f - t) * (1f - t) * (1f - t),
            Ease.InOutCubic => t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t),
            _ => t
        };
    }
}
