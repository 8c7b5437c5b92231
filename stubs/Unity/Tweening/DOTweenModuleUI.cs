// A stand-in for the Unity engine (not the engine): tween shortcuts on uGUI objects.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Tweens on RectTransform, CanvasGroup and Image; each targets its receiver.</summary>
    public static class DOTweenModuleUI
    {
        /// <summary>Moves the anchored position.</summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => Tweener.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Tweener.Lerp);

        /// <summary>Moves the anchored position's x.</summary>
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
            => Tweener.Make(target, () => target.anchoredPosition.x,
                v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), endValue, duration, Tweener.Lerp);

        /// <summary>Fades the group's alpha.</summary>
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => Tweener.Make(target, () => target.alpha, v => target.alpha = v, endValue, duration, Tweener.Lerp);

        /// <summary>Fades the image colour's alpha.</summary>
        public static Tweener DOFade(this Image target, float endValue, float duration)
            => Tweener.Make(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, Tweener.Lerp);

        /// <summary>Changes the image colour.</summary>
        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => Tweener.Make(target, () => target.color, v => target.color = v, endValue, duration, Tweener.Lerp);

        /// <summary>Cosmetic shake of the anchored position; ends on the start position.</summary>
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, Vector2 strength, int vibrato, float randomness, bool snapping)
            => Tweener.Wobble(target, () => target.anchoredPosition, v => target.anchoredPosition = v, strength, vibrato, duration);

        /// <summary>Cosmetic shake of the anchored position; ends on the start position.</summary>
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength, int vibrato, float randomness, bool snapping)
            => target.DOShakeAnchorPos(duration, new Vector2(strength, strength), vibrato, randomness, snapping);
    }
}
