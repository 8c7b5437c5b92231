/*
 * Draws one battle unit on screen: sprite sizing, a blood bar with a trailing fill, a shield
 * badge, a mirrored layout for enemies, hit feedback, and flee or death exits. Awake caches the
 * sibling components, and Initialize must run after it because it reads unit data and records the
 * sprite rest position. That rest position is where the spring, flee and reposition tweens return.
 * The blood, shield and damage updates first check AnimationManager: in headless mode they do
 * nothing, and during an active sequence they pass a snapshot or effect to it instead of drawing.
 * Both exits end in one routine that hides the unit, rebuilds the parent layout and slides the
 * remaining siblings' sprites from their old places.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RuntimeBattleUnit))]
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(UIEffectController))]
public class BattleUnitView : MonoBehaviour
{
    [HideInInspector] public RuntimeBattleUnit unit;
    public CanvasGroup canvasGroup;
    public UIEffectController effectController;
    [Header("Sprite")]
    public Image unitSprite;
    public float spriteScale;
    public float spriteMinWidth;
    [Header("Blood Bar")]
    public Slider bloodBar;
    public TMP_Text bloodText;
    public Image trailingHealthFill;
    [Header("Shield")]
    public RectTransform shieldRect;
    public TMP_Text shieldText;
    [Header("Blood Icon")]
    public RectTransform bloodIconRect;
    [Header("Statuses")]
    public GridLayoutGroup statusContainer;
    public HorizontalLayoutGroup testamentContainer;
    [Header("Name")]
    public TMP_Text nameText;
    [Header("Intention")]
    public IntentionView intentionView;
    [Header("Targeting")]
    public BattleUnitTargetingHandler targetingHandler;
    /// <summary>
    /// The blood value the bar last moved toward; AnimateBloodTo compares each new value against it
    /// to choose the damage, heal or no-change branch.
    /// </summary>
    private float displayedBlood;
    /// <summary>
    /// Holds the single running bar tween (the trailing fill on damage, the solid bar on heal), and
    /// it is killed before any new one starts.
    /// </summary>
    private Tween trailTween;
    private RectTransform trailingRect;
    private bool deathAnimationStarted;
    /// <summary>
    /// Set for enemies, so the trailing fill grows from the right edge by moving anchorMin instead
    /// of anchorMax.
    /// </summary>
    private bool isReversed;
    /// <summary>
    /// Taken at the end of Initialize, after SetSprite and the enemy layout changes, and used as
    /// the sprite's home by every spring, flee and reposition tween.
    /// </summary>
    public Vector2 SpriteRestPosition { get; private set; }

    private AnimationConfig animConfig;

    public void Awake()
    {
        unit = GetComponent<RuntimeBattleUnit>();
        canvasGroup = GetComponent<CanvasGroup>();
        effectController = GetComponent<UIEffectController>();
    }

    public void Initialize()
    {
        targetingHandler.selection.gameObject.SetActive(false);
        SetSprite();
        bloodBar.minValue = 0;
        bloodBar.maxValue = unit.maximumBlood;
        animConfig = SharedConfig.Instance.Animation;

        if (unit.template.isEnemy)
        {
            nameText.gameObject.SetActive(true);
            nameText.SetLocalized(unit.template.unitName);
            intentionView.gameObject.SetActive(true);
            RectTransform intentionRectTransform = (RectTransform)intentionView.transform;
            // Places the intention view 10 units above the sprite's top edge, using the height
            // SetSprite has just applied.
            intentionRectTransform.anchoredPosition = new Vector2(intentionRectTransform.anchoredPosition.x, unitSprite.rectTransform.rect.height + 10);
            // Enemies mirror the player layout: the shield anchors left-middle with its x offset
            // negated, the blood icon anchors right-middle, statuses align upper-left and the bar
            // fills right to left.
            Vector2 newShieldAnchor = new Vector2(0, 0.5f);
            shieldRect.anchorMin = newShieldAnchor;
            shieldRect.anchorMax = newShieldAnchor;
            shieldRect.anchoredPosition = new Vector2(-1 * shieldRect.anchoredPosition.x, shieldRect.anchoredPosition.y);
            Vector2 newBloodAnchor = new Vector2(1, 0.5f);
            bloodIconRect.anchorMin = newBloodAnchor;
            bloodIconRect.anchorMax = newBloodAnchor;
            statusContainer.childAlignment = TextAnchor.UpperLeft;
            bloodBar.direction = Slider.Direction.RightToLeft;
            isReversed = true;
        }

        // Seeding displayedBlood with the current blood normally sends the first UpdateBloodBar
        // into the no-change branch, so no trail plays on spawn.
        displayedBlood = unit.currentBlood;
        if (trailingHealthFill != null)
        {
            trailingRect = trailingHealthFill.rectTransform;
            // The float cast keeps the division fractional; for example, 30 of 40 blood gives a
            // fill of 0.75.
            SetTrailingFill((float)unit.currentBlood / unit.maximumBlood);
            trailingHealthFill.color = animConfig.HealthBarDamageTrailColor;
        }

        UpdateBloodBar();
        UpdateShield();
        SpriteRestPosition = unitSprite.rectTransform.anchoredPosition;
    }

    /// <summary>
    /// Falls back from the argument to the template sprite, then to the registry placeholder. The
    /// image is sized to the sprite's pixel rect times spriteScale. The root width is at least
    /// spriteMinWidth with height 1; for example, a 64-wide sprite at scale 2 with a minimum of 150
    /// gives a 150-wide root.
    /// </summary>
    public void SetSprite(Sprite sprite = null)
    {
        if (sprite == null)
        {
            sprite = unit.template.sprite;
        }
        if (sprite == null)
        {
            sprite = AssetRegistry.Instance.placeholderUnitSprite;
        }
        unitSprite.sprite = sprite;
        float spriteWidth = sprite.rect.width * spriteScale;
        float spriteHeight = sprite.rect.height * spriteScale;
        unitSprite.rectTransform.sizeDelta = new Vector2(spriteWidth, spriteHeight);
        ((RectTransform)transform).sizeDelta = new Vector2(Math.Max(spriteWidth, spriteMinWidth), 1);
    }

    public Vector2 GetSpriteCenter()
    {
        Vector2 spriteCenter = unitSprite.rectTransform.position;
        // Raises the point by half of the sprite height minus 80; for example, a 200-high sprite
        // moves it up 60.
        spriteCenter.y += (unitSprite.rectTransform.rect.height -80f) * 0.5f;
        return spriteCenter;
    }

    /// <summary>
    /// Clamps negative blood to 0 before animating, unless the call is routed to AnimationManager
    /// as a snapshot.
    /// </summary>
    public void UpdateBloodBar()
    {
        if (AnimationManager.Headless) return;
        if (AnimationManager.Active != null)
        {
            AnimationManager.Active.RecordStateSnapshot(this);
            return;
        }
        AnimateBloodTo(Mathf.Max(0, unit.currentBlood));
    }

    /// <summary>
    /// The fill is a 0-to-1 share of the bar width. A forward bar sets anchorMax.x to the fill, and
    /// a reversed bar sets anchorMin.x to 1 minus the fill, so a fill of 0.25 puts anchorMin.x at
    /// 0.75.
    /// </summary>
    private void SetTrailingFill(float fill)
    {
        if (isReversed)
        {
            Vector2 anchor = trailingRect.anchorMin;
            anchor.x = 1f - fill;
            trailingRect.anchorMin = anchor;
        }
        else
        {
            Vector2 anchor = trailingRect.anchorMax;
            anchor.x = fill;
            trailingRect.anchorMax = anchor;
        }
    }

    /// <summary>
    /// This is the inverse of SetTrailingFill, so DOTween reads the current fill correctly in
    /// either direction.
    /// </summary>
    private float GetTrailingFill()
    {
        if (!isReversed) return trailingRect.anchorMax.x;
        return 1f - trailingRect.anchorMin.x;
    }

    private Tween DOTrailingFill(float target, float duration)
    {
        return DOTween.To(GetTrailingFill, SetTrailingFill, target, duration);
    }

    /// <summary>
    /// The duration scales with the fraction of the bar that changes, clamped between the minimum
    /// trail duration and EnemyDeathFadeDuration. With a maximum of 1 and a minimum of 0.2, a delta
    /// of 0.5 gives 0.5 and a delta of 0.1 gives 0.2.
    /// </summary>
    private float ComputeTrailDuration(float fillDelta)
    {
        float maxDuration = animConfig.EnemyDeathFadeDuration;
        float minDuration = animConfig.HealthBarTrailMinDuration;
        return Mathf.Clamp(fillDelta * maxDuration, minDuration, maxDuration);
    }

    /// <summary>
    /// Does nothing when the bar is missing or hidden, as it is after a flee. maximumBlood is
    /// reread on every call, so the fills follow any change to it.
    /// </summary>
    public void AnimateBloodTo(int value)
    {
        if (bloodBar == null)
            return;
        if (!bloodBar.gameObject.activeSelf)
            return;

        bloodBar.maxValue = unit.maximumBlood;
        float maxBlood = unit.maximumBlood;
        float destFill = value / maxBlood;
        float srcFill = displayedBlood / maxBlood;

        bool isDamage = value < displayedBlood;
        bool isHeal = value > displayedBlood;

        // On damage, the solid bar and text jump at once, while the trailing fill lags and then
        // shrinks to the new level.
        if (isDamage)
        {
            bloodBar.value = value;
            bloodText.text = $"{value}/{unit.maximumBlood}";

            if (trailingRect != null)
            {
                trailingHealthFill.color = animConfig.HealthBarDamageTrailColor;

                // If a trail is already playing, it continues from its current fill with no delay,
                // so rapid hits extend one trail instead of snapping back to the previous
                // displayed value.
                bool wasAlreadyTrailing = trailTween != null && trailTween.IsActive() && trailTween.IsPlaying();
                if (!wasAlreadyTrailing)
                    SetTrailingFill(srcFill);

                float delta = GetTrailingFill() - destFill;
                float duration = ComputeTrailDuration(delta);

                trailTween?.Kill();
                trailTween = DOTrailingFill(destFill, duration)
                    .SetDelay(wasAlreadyTrailing ? 0f : animConfig.HealthBarTrailDelay)
                    .SetEase(Ease.InOutSine);
            }
        }
        else if (isHeal)
        {
            // On heal, the trailing fill jumps to the new level in the heal colour, and the solid
            // bar tweens up to it.
            if (trailingRect != null)
            {
                trailingHealthFill.color = animConfig.HealthBarHealTrailColor;
                SetTrailingFill(destFill);
            }

            bool wasAlreadyTrailing = trailTween != null && trailTween.IsActive() && trailTween.IsPlaying();

            // The delta is measured from the solid bar's current value rather than displayedBlood,
            // so an interrupted heal carries on from where the bar stopped.
            float solidFillNow = bloodBar.value / maxBlood;
            float delta = destFill - solidFillNow;
            float duration = ComputeTrailDuration(delta);

            trailTween?.Kill();
            trailTween = DOTween.To(
                    () => bloodBar.value,
                    v => { bloodBar.value = v; bloodText.text = $"{Mathf.RoundToInt(v)}/{unit.maximumBlood}"; },
                    value, duration)
                .SetDelay(wasAlreadyTrailing ? 0f : animConfig.HealthBarTrailDelay)
                .SetEase(Ease.InOutSine);

            // The target text shows at once; when the tween runs after its delay, its setter
            // rewrites the text with each rounded intermediate value.
            bloodText.text = $"{value}/{unit.maximumBlood}";
        }
        else
        {
            // With no change, any running tween is cancelled and the bar, text and trail are
            // snapped to the value.
            trailTween?.Kill();
            trailTween = null;
            bloodBar.value = value;
            bloodText.text = $"{value}/{unit.maximumBlood}";
            if (trailingRect != null)
                SetTrailingFill(destFill);
        }

        displayedBlood = value;
        // Reaching zero starts the death fade, and the flag keeps later zero updates from
        // restarting it.
        if (value <= 0 && !deathAnimationStarted)
        {
            PlayDeathAnimation(animConfig.EnemyDeathFadeDuration);
        }
    }

    public void UpdateShield()
    {
        if (AnimationManager.Headless) return;
        if (AnimationManager.Active != null)
        {
            AnimationManager.Active.RecordStateSnapshot(this);
            return;
        }
        UpdateShieldTo(unit.shield);
    }

    public void UpdateShieldTo(int value)
    {
        // A shield of zero or below hides the badge, and the text is only updated while it is
        // visible.
        bool hasShield = value > 0;
        shieldRect.gameObject.SetActive(hasShield);
        if (hasShield)
        {
            shieldText.text = value.ToString();
        }
    }

    public void UpdateIntention()
    {
        // Only enemies show an intention, read from unit.enemy; calls for player units change
        // nothing.
        if (unit.template.isEnemy)
        {
            intentionView.SetIntention(unit.enemy.CurrentIntention);
        }
    }

    public Tween SpringForward(float distance, float duration)
    {
        // KillSpring stops every tween on the sprite rect and snaps it to rest first, so the
        // distance is always measured from SpriteRestPosition rather than a mid-animation
        // position.
        KillSpring();
        return unitSprite.rectTransform
                .DOAnchorPosX(SpriteRestPosition.x + distance, duration)
                .SetEase(Ease.OutCubic)
                .SetTarget(unitSprite.rectTransform)
                .SetId("unitSpring");
    }

    public Tween SpringBack(float duration)
    {
        KillSpring();
        return unitSprite.rectTransform
                .DOAnchorPosX(SpriteRestPosition.x, duration)
                .SetEase(Ease.InOutCubic)
                .SetTarget(unitSprite.rectTransform)
                .SetId("unitSpring");
    }

    public void KillSpring()
    {
        unitSprite.rectTransform.DOKill();
        unitSprite.rectTransform.anchoredPosition = SpriteRestPosition;
    }

    public void ShowDamageNumber(int amount, DamageNumberType type)
    {
        // The number is parented to the root canvas rather than to this unit and placed at
        // GetSpriteCenter.
        var canvas = GetComponentInParent<Canvas>().rootCanvas;
        FloatingNumberView instance = Instantiate(PrefabRegistry.Instance.damageNumber, canvas.transform);
        instance.transform.position = GetSpriteCenter();
        instance.Initialize(amount, type);
    }

    public void PlayDamageEffect(DamageNumberType type)
    {
        // Shakes the sprite for 0.3 s, then flashes it in the type's colour for 0.1 s and fades
        // back to white over 0.2 s; Nullified shakes but skips the flash. SetLink kills the tweens
        // when this object is destroyed.
        unitSprite.rectTransform
            .DOShakePosition(0.3f, 10f, 20, 90f, false, true, ShakeRandomnessMode.Full)
            .SetLink(gameObject);
        Color color;
        switch (type)
        {
            case DamageNumberType.Blood:
                color = SharedConfig.Instance.UIEffects.DamageValueColor;
                break;
            case DamageNumberType.Shield:
            case DamageNumberType.ShieldGain:
                color = SharedConfig.Instance.UIEffects.ShieldValueColor;
                break;
            case DamageNumberType.Heal:
                color = SharedConfig.Instance.UIEffects.HealValueColor;
                break;
            case DamageNumberType.Nullified:
                return;
            default:
                color = Color.white;
                break;
        }
        unitSprite
            .DOColor(color, 0.1f)
            .SetLink(gameObject)
            .OnComplete(() => unitSprite.DOColor(Color.white, 0.2f).SetLink(gameObject));
    }

    public void ShowDamageEffect(int amount, DamageNumberType type)
    {
        // Uses the same headless and active-sequence routing as UpdateBloodBar, but records the
        // effect instead of a snapshot.
        if (AnimationManager.Headless) return;
        if (AnimationManager.Active != null)
        {
            AnimationManager.Active.RecordEffect(this, amount, type);
            return;
        }
        ShowDamageNumber(amount, type);
        PlayDamageEffect(type);
    }

    public void PlayFleeAnimation(float duration)
    {
        AudioManager.Instance.PlayFleeSFX();
        // Turns off targeting, stops the bar tween and hides every overlay. It then mirrors the
        // sprite by negating its x scale and slides it 1500 units right before removing the unit.
        targetingHandler.selection.gameObject.SetActive(false);
        targetingHandler.enabled = false;
        trailTween?.Kill();
        trailTween = null;
        bloodBar.gameObject.SetActive(false);
        shieldRect.gameObject.SetActive(false);
        nameText.gameObject.SetActive(false);
        intentionView.gameObject.SetActive(false);
        statusContainer.gameObject.SetActive(false);
        testamentContainer.gameObject.SetActive(false);

        RectTransform spriteRT = unitSprite.rectTransform;
        spriteRT.localScale = new Vector3(-spriteRT.localScale.x, spriteRT.localScale.y, spriteRT.localScale.z);

        spriteRT.DOAnchorPosX(SpriteRestPosition.x + 1500, duration)
            .SetEase(Ease.InQuad)
            .OnComplete(() => DestroyAndRepositionSiblings());
    }

    public void PlayDeathAnimation(float duration)
    {
        // The flag makes repeated calls do nothing, including the one AnimateBloodTo makes at zero
        // blood. The sprite tints red over half the duration while the whole group fades.
        if (deathAnimationStarted) return;
        deathAnimationStarted = true;
        if (unit.template.deathSFX != null)
            AudioManager.Instance.PlaySFX(unit.template.deathSFX);
        else
            AudioManager.Instance.PlayDeathSFX();
        targetingHandler.selection.gameObject.SetActive(false);
        targetingHandler.enabled = false;
        trailTween?.Kill();
        trailTween = null;

        unitSprite.DOColor(Color.red, duration * 0.5f).SetLink(gameObject);
        canvasGroup.DOFade(0f, duration)
            .SetLink(gameObject)
            .OnComplete(() => DestroyAndRepositionSiblings());
    }

    private void DestroyAndRepositionSiblings()
    {
        Transform parent = transform.parent;
        float repositionDuration = animConfig.EnemyRepositionDuration;

        // Sibling positions are recorded before this unit leaves the layout, and inactive siblings
        // are skipped.
        var siblings = new System.Collections.Generic.List<(BattleUnitView view, Vector2 currentPos)>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child == transform || !child.gameObject.activeSelf) continue;
            BattleUnitView sibling = child.GetComponent<BattleUnitView>();
            if (sibling != null)
                siblings.Add((sibling, ((RectTransform)child).anchoredPosition));
        }

        // Deactivating before the forced rebuild frees this unit's slot, so siblings take their
        // new positions right away.
        gameObject.SetActive(false);
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)parent);

        foreach ((BattleUnitView sibling, Vector2 prevPos) in siblings)
        {
            RectTransform siblingRT = (RectTransform)sibling.transform;
            // Each moved sibling's sprite is offset by the distance its root jumped, so it looks
            // unmoved, and then it tweens home. For example, a root that jumped 120 left gets its
            // sprite placed 120 right. Moves under 0.1 units are ignored.
            Vector2 posDelta = prevPos - siblingRT.anchoredPosition;
            if (posDelta.sqrMagnitude < 0.01f) continue;

            RectTransform spriteRT = sibling.unitSprite.rectTransform;
            spriteRT.anchoredPosition = sibling.SpriteRestPosition + posDelta;

            spriteRT.DOAnchorPos(sibling.SpriteRestPosition, repositionDuration)
                .SetEase(Ease.OutCubic)
                .SetLink(sibling.gameObject);
        }

        Destroy(gameObject);
    }
}
