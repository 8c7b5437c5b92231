// A stand-in for the Unity engine (not the engine): virtual tweens (delayed calls).
namespace DG.Tweening
{
    /// <summary>Tweens that drive no object.</summary>
    public static class DOVirtual
    {
        /// <summary>Calls <paramref name="callback"/> once after <paramref name="delay"/> seconds, unless killed first.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => DOTween.Sequence().AppendInterval(delay).OnComplete(callback).SetUpdate(ignoreTimeScale);
    }
}
