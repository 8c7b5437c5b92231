// A stand-in for the Unity engine (not the engine): control calls on a tween.
namespace DG.Tweening
{
    /// <summary>Kill, complete and query a tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Kills the tween, firing OnKill only; with <paramref name="complete"/> it completes first.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete)
                t.DoComplete();
            else
                t.KillNow();
        }

        /// <summary>Jumps to the end and fires OnComplete then OnKill (sequence callbacks are skipped).</summary>
        public static void Complete(this Tween t) => t.DoComplete();

        /// <summary>False once the tween is killed or has completed.</summary>
        public static bool IsActive(this Tween t) => t.active;

        /// <summary>True while the tween is alive (nothing pauses tweens).</summary>
        public static bool IsPlaying(this Tween t) => t.active;

        /// <summary>The length without delay (no loops are used).</summary>
        public static float Duration(this Tween t, bool includeLoops = true) => t.duration;
    }
}
