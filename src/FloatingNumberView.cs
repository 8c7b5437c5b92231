using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// A simple view for showing floating damage or healing numbers in the game world.
/// </summary>
public class FloatingNumberView : MonoBehaviour
{
    public TMP_Text text;
    public CanvasGroup canvasGroup;

    [Header("Animation")]
    public float duration = 1f;
    public float upwardDistance = 80f;
    public float horizontalSpread = 50f;
    public bool arc = true;

    /// <summary>
    /// Fixed grey, not taken from UIEffects like the other colors.
    /// </summary>
    private static readonly Color NullifiedColor = new Color(0.4f, 0.4f, 0.4f); // grey
    static UIEffectsConfig UIEffects => SharedConfig.Instance.UIEffects;

    /// <summary>
    /// Configures the floating number with an integer amount and damage type.
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="type"></param>
    public void Initialize(int amount, DamageNumberType type)
    {
        // Unknown types fall back to a minus sign and white text.
        string prefix = type switch
        {
            DamageNumberType.Blood or DamageNumberType.Shield => "-",
            DamageNumberType.Heal or DamageNumberType.ShieldGain => "+",
            DamageNumberType.Nullified => "",
            _ => "-"
        };

        text.text = prefix + amount.ToString();
        text.color = type switch
        {
            DamageNumberType.Blood => UIEffects.DamageValueColor,
            DamageNumberType.Shield or DamageNumberType.ShieldGain => UIEffects.ShieldValueColor,
            DamageNumberType.Heal => UIEffects.HealValueColor,
            DamageNumberType.Nullified => NullifiedColor,
            _ => Color.white,
        };

        Animate();
    }

    /// <summary>
    /// Configures the floating number with an integer delta amount, which is considered Healing if positive, and Damage if negative.
    /// </summary>
    /// <param name="delta"></param>
    public void Initialize(int delta)
    {
        // Negative values carry their own minus sign; zero shows as 0 in the damage color.
        text.text = (delta > 0 ? "+" : "") + delta.ToString();
        text.color = delta > 0 ? UIEffects.HealValueColor : UIEffects.DamageValueColor;

        Animate();
    }

    /// <summary>
    /// Animates the floating number to move upward while fading out.
    /// </summary>
    private void Animate()
    {
        var rect = (RectTransform)transform;
        Vector2 endPos;
        if (arc)
        {
            float horizontal = Random.Range(-horizontalSpread, horizontalSpread);
            // The arc rises to full height midway, then drops back to 60 percent; e.g. spread 50
            // may pick 30, peaking at (15, 80) and ending at (30, 48) from the start.
            Vector2 controlPoint = rect.anchoredPosition + new Vector2(horizontal * 0.5f, upwardDistance);
            endPos = rect.anchoredPosition + new Vector2(horizontal, upwardDistance * 0.6f);
            rect.DOAnchorPos(controlPoint, duration * 0.5f)
                .SetEase(Ease.OutSine)
                .SetLink(gameObject)
                .OnComplete(() => rect.DOAnchorPos(endPos, duration * 0.5f).SetEase(Ease.InSine).SetLink(gameObject));
        }
        else
        {
            endPos = rect.anchoredPosition + new Vector2(0f, upwardDistance);

            rect.DOAnchorPos(endPos, duration)
                .SetEase(Ease.OutCubic)
                .SetLink(gameObject);
        }

        // Fade starts at 40 percent of duration and ends with the motion.
        canvasGroup.DOFade(0f, duration * 0.6f)
            .SetDelay(duration * 0.4f)
            .SetLink(gameObject);

        // The extra 0.1 seconds lets the final tween frames finish before the object goes.
        Destroy(gameObject, duration + 0.1f); // cleanup
    }
}
