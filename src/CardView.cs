/*
 * Renders a RuntimeCard onto a UI card and drives its tooltips, hand greyscale, movement and
 * queued animations. Initialize links card and view both ways and calls MarkDirty, which
 * re-renders through UpdateDisplay when the object is active; otherwise descriptionDirty stays set
 * and OnEnable catches up. GetDescription caches the styled text together with the annotation and
 * variable tooltips it found, and BuildTooltipContentFor reuses that cache for the card's own
 * template. The tooltip and upgrade-preview displays are held in fields, so each Show call first
 * hides the display it replaces.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIEffectController))]
public class CardView : MonoBehaviour
{
    [Header("Data")]
    [NonSerialized]
    public RuntimeCard runtimeCard;

    [Header("Text Elements")]
    [SerializeField] public TMP_Text bloodPriceText;
    [SerializeField] public TMP_Text nameText;
    [SerializeField] public TMP_Text descriptionText;

    [Header("Visual Elements")]
    [SerializeField] public Image artImage;
    [SerializeField] Image crossOverlay;
    [SerializeField] public SpriteOutline outline;
    [SerializeField] public Image cardBackground;
    [SerializeField] public Image artBorder;
    [SerializeField] public Image titleBackground;
    [SerializeField] public Image raycastImage;

    [Header("Type Icons")]
    [SerializeField] GameObject attackTypeIcon;
    [SerializeField] GameObject skillTypeIcon;

    [Header("Class")]
    [SerializeField] Image classIcon;

    [HideInInspector] public UIEffectController effectController;

    [Header("Animation")]
    public float hoverAnimationDuration = 0.15f;

    [Header("Tooltips")]
    [SerializeField] public Transform upgradePreviewContainer;

    [HideInInspector] public int animGeneration;
    /// <summary>
    /// Each entry receives a continuation that it must invoke when it finishes; the next entry
    /// starts only then.
    /// </summary>
    readonly Queue<Action<Action>> animQueue = new();
    bool animQueueActive;

    /// <summary>
    /// Starts the animation at once when the queue is idle, otherwise it waits its turn. If an
    /// entry never calls its continuation, animQueueActive stays true and every later entry waits.
    /// </summary>
    public void QueueAnimation(Action<Action> play)
    {
        animQueue.Enqueue(play);
        if (!animQueueActive)
            DrainAnimQueue();
    }

    void DrainAnimQueue()
    {
        if (animQueue.Count == 0)
        {
            animQueueActive = false;
            return;
        }

        animQueueActive = true;
        // The entry is removed before it runs, and DrainAnimQueue is its continuation. A
        // continuation called synchronously drains the next entry recursively within the same
        // call.
        animQueue.Dequeue()(DrainAnimQueue);
    }

    /// <summary>
    /// While this is -1, UpdateDisplay leaves the greyscale untouched.
    /// </summary>
    [HideInInspector] public int handNonce = -1;

    [Header("Interaction")]
    [HideInInspector] public MonoBehaviour interactionHandler;

    [HideInInspector] public string descriptionOverride;

    void Awake()
    {
        effectController = GetComponent<UIEffectController>();
    }

    void OnEnable()
    {
        // Applies a MarkDirty that arrived while the object was inactive.
        if (runtimeCard != null && descriptionDirty)
            UpdateDisplay();
    }

    /// <summary>
    /// Replaces the current handler with a new component of type T on this object. Unity's Destroy
    /// is deferred to the end of the frame, so the old component still exists during the current
    /// frame.
    /// </summary>
    public T SetInteractionHandler<T>() where T : MonoBehaviour
    {
        if (interactionHandler != null)
            Destroy(interactionHandler);

        interactionHandler = gameObject.AddComponent<T>();
        return interactionHandler as T;
    }

    public void Initialize(RuntimeCard instance)
    {
        runtimeCard = instance;
        instance.view = this;

        // Ensure the card art is visible
        artImage.enabled = true;

        MarkDirty();
    }

    /// <summary>
    /// An Unplayable keyword always wins. After that a HandCardInteractionHandler decides, and any
    /// other handler, or none, counts as playable.
    /// </summary>
    public bool IsPlayable()
    {
        KeywordFlags flags = runtimeCard.GetKeywordFlags();
        if (flags.HasFlag(KeywordFlags.Unplayable))
            return false;

        if (interactionHandler is HandCardInteractionHandler handler)
            return handler.CheckPlayability();

        return true;
    }

    public void UpdateDisplay()
    {
        if (runtimeCard == null) return;

        Card template = runtimeCard.EffectiveTemplate;

        nameText.text = template.Name;
        artImage.sprite = template.CardArt;

        // Combo cards show both the attack and the skill icon.
        attackTypeIcon.SetActive(template.Type == CardType.Attack || template.Type == CardType.Combo);
        skillTypeIcon.SetActive(template.Type == CardType.Skill || template.Type == CardType.Combo);

        // A card without a class gets a white background, and its class icon is hidden.
        Color bgColor = template.Class != null ? template.Class.ClassColor : Color.white;
        cardBackground.color = bgColor;

        if (template.Class != null)
        {
            classIcon.sprite = template.Class.selectionIcon;
            classIcon.enabled = true;
        }
        else
        {
            classIcon.enabled = false;
        }

        Color borderColor = SharedConfig.Instance.CardVisuals.GetRarityColor(template.Rarity);
        artBorder.color = borderColor;
        titleBackground.color = borderColor;

        bloodPriceText.text = runtimeCard.GetBloodPrice().ToString();

        descriptionText.text = GetDescription();

        // Greyscale is applied only to cards in the hand that have no description override:
        // playable cards get 0 and the rest get the configured CardGreyscale.
        if (handNonce != -1 && string.IsNullOrEmpty(descriptionOverride))
        {
            bool playable = IsPlayable();
            float targetGreyscale = playable ? 0f : SharedConfig.Instance.UIEffects.CardGreyscale;
            effectController.SetGreyscale(targetGreyscale);
        }
    }

    /// <summary>
    /// Marks the card's description as out of date and refreshes the display while the card is active.
    /// </summary>
    public void MarkDirty()
    {
        // The flag is set even when the object is inactive so that OnEnable can redraw later.
        // activeSelf checks only this object's own flag, not its parents'.
        descriptionDirty = true;

        if (gameObject.activeSelf)
            UpdateDisplay();
    }

    bool descriptionDirty = true;

    /// <summary>
    /// Returns the cached text while it is clean. With an override, the override alone is styled,
    /// its annotation tooltips are collected, and there are no variable tooltips or keyword prefix.
    /// Otherwise the template description gets its card variables substituted with caster, then it
    /// is styled, and it is prefixed by the card's keywords.
    /// </summary>
    string GetDescription()
    {
        if (!descriptionDirty && cachedDescription != null)
            return cachedDescription;

        if (!string.IsNullOrEmpty(descriptionOverride))
        {
            var result = AnnotatedTextProcessor.ProcessForContainer(descriptionOverride);
            cachedAnnotationTooltips = AnnotatedTextProcessor.CollectTooltipsRecursive(descriptionOverride, new HashSet<string>()).ToArray();
            cachedVarTooltips = null;
            cachedDescription = result.StyledText;
            descriptionDirty = false;
            return cachedDescription;
        }

        var varResult = DescriptionRefStringProcessor.ProcessCardVars(runtimeCard.EffectiveTemplate.Description, runtimeCard, caster);
        var containerResult = AnnotatedTextProcessor.ProcessForContainer(varResult.Text);

        // Seed with the card's own node id so a cyclic description can't recurse forever.
        var typeRefs = new HashSet<string> { $"Card:{runtimeCard.EffectiveTemplate.Name}" };
        cachedAnnotationTooltips = AnnotatedTextProcessor.CollectTooltipsRecursive(varResult.Text, typeRefs).ToArray();
        cachedVarTooltips = varResult.VarTooltips;

        IEnumerable<string> keywordLines = runtimeCard.GetKeywords().Select(k => FormatKeyword(k));
        // Keywords A and B give "<b>A</b>. <b>B</b>\n" ahead of the description. With no keywords
        // the prefix is empty.
        string keywordPrefix = keywordLines.Any() ? string.Join(". ", keywordLines) + "\n" : "";

        cachedDescription = keywordPrefix + containerResult.StyledText;
        descriptionDirty = false;

        return cachedDescription;
    }

    string cachedDescription;
    ITooltipContent[] cachedAnnotationTooltips;
    List<ITooltipContent> cachedVarTooltips;

    /// <summary>
    /// Passed to ProcessCardVars for this card and for the tooltips of other cards. Setting it does
    /// not mark the description dirty.
    /// </summary>
    [HideInInspector] public RuntimeBattleUnit caster;

    // ── Tooltips ───────────────────────────────────────────────────────

    TooltipDisplay tooltipDisplay;
    TooltipDisplay upgradePreviewDisplay;

    public void ShowTooltips()
    {
        ShowTooltipsFor(runtimeCard.EffectiveTemplate, runtimeCard.GetKeywords());
    }

    /// <summary>
    /// Keywords default to the card's template keywords. When nothing is collected no display is
    /// created, though the previous one has already been hidden.
    /// </summary>
    public void ShowTooltipsFor(Card card, List<Keyword> keywords = null)
    {
        HideTooltips();

        ITooltipContent content = BuildTooltipContentFor(card, keywords ?? card.Keywords);

        if (content == null)
            return;

        Transform canvasRoot = GetComponentInParent<Canvas>().rootCanvas.transform;
        tooltipDisplay = new TooltipDisplay(content, canvasRoot, (RectTransform)transform, null);
        tooltipDisplay.Show();
    }

    /// <summary>
    /// Collects keyword entries first, then annotation tooltips, variable tooltips and action
    /// tooltips. seenTypeRefs removes duplicates from annotations and actions, while variable
    /// tooltips are always added.
    /// </summary>
    ITooltipContent BuildTooltipContentFor(Card card, List<Keyword> keywords)
    {
        var items = new List<ITooltipContent>();
        HashSet<string> seenTypeRefs = new();

        foreach (var keyword in keywords)
        {
            seenTypeRefs.Add($"Keyword:{keyword.Name}");
            items.Add(new TextTooltipContent(keyword.Name, keyword.Description));
        }

        // Identify the card being described so a self-referential card can't loop forever.
        seenTypeRefs.Add($"Card:{card.Name}");

        // The shown card's own description tooltips are already in the cache; other cards
        // are processed on a temporary runtime instance.
        ITooltipContent[] annotationTooltips;
        List<ITooltipContent> varTooltips;

        // The comparison is by reference. The cached arrays are only as current as the last
        // GetDescription call, and with an override active they hold the override's annotations.
        if (card == runtimeCard.EffectiveTemplate)
        {
            annotationTooltips = cachedAnnotationTooltips;
            varTooltips = cachedVarTooltips;
        }
        else
        {
            // A throwaway RuntimeCard is built so that card variables can be resolved for a card
            // this view does not show.
            var temp = new RuntimeCard(card, true);
            var varResult = DescriptionRefStringProcessor.ProcessCardVars(card.Description, temp, caster);

            annotationTooltips = AnnotatedTextProcessor.CollectTooltipsRecursive(varResult.Text, seenTypeRefs).ToArray();
            varTooltips = varResult.VarTooltips;
        }

        if (annotationTooltips != null)
        {
            foreach (ITooltipContent tooltip in annotationTooltips)
            {
                string key = GetTooltipKey(tooltip);
                // Entries without a key are always kept; keyed entries are kept only the first
                // time. Two ArtifactTooltipContent entries for the same artifact name keep only
                // the first.
                if (key == null || seenTypeRefs.Add(key))
                    items.Add(tooltip);
            }
        }

        if (varTooltips != null)
        {
            foreach (ITooltipContent tooltip in varTooltips)
            {
                items.Add(tooltip);
            }
        }

        foreach (AbstractAction action in card.Actions)
        {
            if (action is ITooltipProvider provider)
            {
                ITooltipContent[] tooltips = provider.GetTooltipContent();

                if (tooltips == null)
                    continue;

                foreach (ITooltipContent tooltip in tooltips)
                {
                    string key = GetTooltipKey(tooltip);
                    if (key == null || seenTypeRefs.Add(key))
                        items.Add(tooltip);
                }
            }
        }

        if (items.Count == 0)
            return null;

        return new CompositeTooltipContent(items.ToArray(), false);
    }

    // Formats a keyword for the keyword prefix of a card's description.
    static string FormatKeyword(Keyword keyword)
    {
        // ToHtmlStringRGBA writes eight hex digits, for example FF0000FF for opaque red.
        return keyword.useColorOverride
            ? $"<color=#{ColorUtility.ToHtmlStringRGBA(keyword.colorOverride)}><b>{keyword.Name}</b></color>"
            : $"<b>{keyword.Name}</b>";
    }

    // Returns a stable identity for a tooltip entry so entries produced by different
    // mechanisms for the same thing don't stack on top of each other in the composite.
    static string GetTooltipKey(ITooltipContent tooltip)
    {
        // Card and artifact keys use the same "Card:" and "Artifact:" prefixes as seenTypeRefs. A
        // text entry's key is its bare title.
        return tooltip switch
        {
            ArtifactTooltipContent artifact => $"Artifact:{artifact.Artifact.Name}",
            CardImageTooltipContent card => $"Card:{card.Card.Name}",
            TextTooltipContent text => text.Title,
            _ => null,
        };
    }

    public void HideTooltips()
    {
        tooltipDisplay?.Hide();
        tooltipDisplay = null;
    }

    /// <summary>
    /// Wraps the upgraded card in a single-item composite and parents it to upgradePreviewContainer
    /// instead of the root canvas. The layout callback casts the view to CompositeTooltipView and
    /// each inner view to CardImageTooltipView.
    /// </summary>
    public void ShowUpgradePreview(Card upgradedCard)
    {
        HideUpgradePreview();

        var content = new CompositeTooltipContent(new ITooltipContent[]
        {
            new CardImageTooltipContent { Card = upgradedCard }
        }, false);

        upgradePreviewDisplay = new TooltipDisplay(
            content,
            upgradePreviewContainer,
            null,
            view =>
            {
                // Anchor the preview to the container's top-right corner.
                RectTransform rt = view.RectTransform;
                rt.pivot = new Vector2(1f, 1f);
                rt.anchorMin = new Vector2(1f, 1f);
                rt.anchorMax = new Vector2(1f, 1f);
                rt.anchoredPosition = Vector2.zero;

                // Tint every card view in the composite.
                foreach (ITooltipView inner in ((CompositeTooltipView)view).CardViews)
                    ((CardImageTooltipView)inner).EnableTint();
            });
        upgradePreviewDisplay.Show();
    }

    public void HideUpgradePreview()
    {
        upgradePreviewDisplay?.Hide();
        upgradePreviewDisplay = null;
    }

    /// <summary>
    /// DOKill stops any running move or rotate tween so it does not keep pulling the card away from
    /// the new target. Both animated tweens share hoverAnimationDuration and OutCubic easing.
    /// </summary>
    public void SetPosition(Vector3 localPos, Quaternion localRot, bool animate)
    {
        if (!animate)
        {
            transform.DOKill();
            transform.SetLocalPositionAndRotation(localPos, localRot);
            return;
        }

        transform.DOKill();
        transform.DOLocalMove(localPos, hoverAnimationDuration).SetEase(Ease.OutCubic);
        transform.DOLocalRotateQuaternion(localRot, hoverAnimationDuration).SetEase(Ease.OutCubic);
    }

    public void ShowCrossOverlay()
    {
        // The overlay is optional, so a card without one skips this.
        if (crossOverlay != null)
            crossOverlay.gameObject.SetActive(true);
    }

    public void HideCrossOverlay()
    {
        if (crossOverlay != null)
            crossOverlay.gameObject.SetActive(false);
    }
}
