// A stand-in for the Unity engine (not the engine): tween shortcuts on TextMeshPro text.
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Tweens on TMP_Text; each targets its receiver.</summary>
    public static class ShortcutExtensionsTMPText
    {
        /// <summary>Changes the text colour.</summary>
        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
            => Tweener.Make(target, () => target.color, v => target.color = v, endValue, duration, Tweener.Lerp);
    }
}
