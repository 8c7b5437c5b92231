// A stand-in for the Unity engine (not the engine): tween shortcuts on Transform, Material and Component.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Tweens that target their receiver, and DOKill/DOComplete by target.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>Moves the world position.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => Tweener.Make(target, () => target.position, v => target.position = v, endValue, duration, Tweener.Lerp);

        /// <summary>Moves the local position.</summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => Tweener.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Tweener.Lerp);

        /// <summary>Scales uniformly to <paramref name="endValue"/>.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => Tweener.Make(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, Tweener.Lerp);

        /// <summary>Rotates the local rotation to Euler angles (the shorter way).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
            => Tweener.Make(target, () => target.localRotation, v => target.localRotation = v, Quaternion.Euler(endValue.x, endValue.y, endValue.z), duration, Tweener.Lerp);

        /// <summary>Rotates the local rotation to a quaternion.</summary>
        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => Tweener.Make(target, () => target.localRotation, v => target.localRotation = v, endValue, duration, Tweener.Lerp);

        /// <summary>Cosmetic punch of the local scale; ends on the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato)
            => Tweener.Wobble(target, () => target.localScale, v => target.localScale = v, punch, vibrato, duration);

        /// <summary>Cosmetic shake of the world position; ends on the start position.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut, ShakeRandomnessMode randomnessMode)
            => Tweener.Wobble(target, () => target.position, v => target.position = v, new Vector3(strength, strength, 0f), vibrato, duration);

        /// <summary>Tweens a float property of the material.</summary>
        public static Tweener DOFloat(this Material target, float endValue, int propertyID, float duration)
            => Tweener.Make(target, () => target.GetFloat(propertyID), v => target.SetFloat(propertyID, v), endValue, duration, Tweener.Lerp);

        /// <summary>Tweens a colour property of the material.</summary>
        public static Tweener DOColor(this Material target, Color endValue, int propertyID, float duration)
            => Tweener.Make(target, () => target.GetColor(propertyID), v => target.SetColor(propertyID, v), endValue, duration, Tweener.Lerp);

        /// <summary>Kills the tweens whose target is this component.</summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);

        /// <summary>Completes the tweens whose target is this component.</summary>
        public static int DOComplete(this Component target) => DOTween.Kill(target, true);
    }
}
