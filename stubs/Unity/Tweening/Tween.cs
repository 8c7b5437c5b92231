// A stand-in for the Unity engine (not the engine): the base of tweens and sequences on the simulated timeline.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A tween or sequence. A root tween lives in DOTween's list and is moved by DOTween.Tick; a tween added
    /// to a sequence is moved by that sequence. Positions run from 0 to <c>duration</c> after <c>delay</c>.
    /// </summary>
    public abstract class Tween
    {
        internal object target, id;
        internal float delay, duration, elapsed;
        internal bool active = true, started, isIndependentUpdate, linked;
        internal Ease ease = Ease.OutQuad;
        internal GameObject link;
        internal TweenCallback onComplete, onKill;

        /// <summary>Writes the state at <paramref name="pos"/>; fires internal callbacks only when asked.</summary>
        internal abstract void Goto(float pos, bool callbacks);

        /// <summary>Captures the start values when the tween is first reached.</summary>
        internal virtual void Startup() { }

        internal void Begin()
        {
            if (started) return;
            started = true;
            Startup();
        }

        /// <summary>One step of a root tween: delay, then values, then OnComplete and OnKill at the end.</summary>
        internal void Advance(float dt)
        {
            elapsed += dt;
            float pos = elapsed - delay;
            if (pos < 0f) return;
            Begin();
            Goto(Math.Min(pos, duration), true);
            if (active && pos >= duration) Finish();
        }

        /// <summary>Jumps to the end (sequence callbacks not fired), then fires OnComplete and OnKill.</summary>
        internal void DoComplete()
        {
            if (!active) return;
            Begin();
            Goto(duration, false);
            Finish();
        }

        private void Finish()
        {
            Fire(onComplete);
            KillNow();
        }

        /// <summary>Leaves the timeline and fires OnKill once.</summary>
        internal virtual void KillNow()
        {
            if (!active) return;
            active = false;
            DOTween.tweens.Remove(this);
            Fire(onKill);
        }

        /// <summary>Runs a callback; an exception is logged and does not stop the other tweens.</summary>
        internal static void Fire(TweenCallback callback)
        {
            try { callback?.Invoke(); }
            catch (Exception e) { Debug.LogError(e); }
        }
    }
}
