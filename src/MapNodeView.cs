using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class MapNodeView : HoverTooltipHandler, IPointerClickHandler
{
    /// <summary>
    /// Shader property IDs are resolved once per class so per-frame and per-tween material calls
    /// skip the string lookup.
    /// </summary>
    private static readonly int GreyscaleId = Shader.PropertyToID("_Greyscale");
    private static readonly int GreyscaleDarkenId = Shader.PropertyToID("_GreyscaleDarken");
    private static readonly int TintColorId = Shader.PropertyToID("_EffectTintColor");
    private static readonly int TintStrengthId = Shader.PropertyToID("_EffectTintStrength");

    [SerializeField] private Image iconImage;
    [SerializeField] private Image backgroundImage;
    /// <summary>
    /// One entry per NodeType value; OnValidate keeps the length and the nodeType fields in step
    /// with the enum.
    /// </summary>
    public NodeTypeMapping[] nodeTypeMappings;
    [SerializeField] private SpriteOutline iconOutline;

    private CanvasGroup canvasGroup;
    private MapManager mapManager;
    private MapNode node;

    private NodeState currentState;

    // Whether this node is the current map location (the player's open card window).
    private bool isCurrentNode;

    // True while this node is the active preview source — the one being hovered.
    private bool isPreviewSource;

    // Whether this node was Available when hover-preview began, captured so the visuals
    // survive visiting the node mid-preview and re-enable clicking once the preview ends.
    private bool wasAvailableBeforePreview;

    // True once the post-delay preview actually fired and mapManager.StartPreview was
    // called. Gates EndPreview so a hover that ends before the delay expires (or an
    // early-exit path that skipped StartPreview) doesn't trip the preview-target guard.
    private bool previewStarted;

    // Delay between hovering over a node and it starting to preview its path. Including
    // one keeps incidental mouse crossings from triggering the preview spam.
    private Tween previewDelayTween;

    private Tween greyscaleTween;
    private Tween tintStrengthTween;
    private Tween tintColorTween;
    private Material iconMaterial;
    private Material backgroundMaterial;

    public void OnValidate()
    {
        // Resize the mapping array to match the number of NodeType enum values.
        // OnValidate writes nodeType = (NodeType)i, so enum values are assumed to run 0..N-1 with
        // no gaps; a gap would mislabel entries.
        NodeType[] enumVals = System.Enum.GetValues(typeof(NodeType)) as NodeType[];

        if (nodeTypeMappings == null || nodeTypeMappings.Length != enumVals.Length)
        {
            // Array.Resize keeps existing entries up to the new length, so icons already assigned
            // survive an enum grow or shrink.
            System.Array.Resize(ref nodeTypeMappings, enumVals.Length);
        }

        for (int i = 0; i < enumVals.Length; i++)
        {
            nodeTypeMappings[i].nodeType = (NodeType)i;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        canvasGroup = GetComponent<CanvasGroup>();
        CreateMaterials();
    }

    /// <summary>
    /// Each image gets its own material copy so greyscale and tint on one node never bleed into
    /// other nodes sharing the source material.
    /// </summary>
    private void CreateMaterials()
    {
        Material source = AssetRegistry.Instance.uiEffectMaterial;

        iconMaterial = new Material(source);
        iconImage.material = iconMaterial;

        if (backgroundImage != null)
        {
            backgroundMaterial = new Material(source);
            backgroundImage.material = backgroundMaterial;
        }
    }

    public void Initialize(MapNode node, MapManager mapManager)
    {
        this.node = node;
        this.mapManager = mapManager;
        SetIconForType(node.Type);
    }

    /// <summary>
    /// Unmapped types fall back to a default mapping, which gives a null icon and an empty tooltip
    /// header rather than an exception.
    /// </summary>
    private NodeTypeMapping GetMapping(NodeType type)
    {
        foreach (NodeTypeMapping m in nodeTypeMappings)
        {
            if (m.nodeType == type) return m;
        }
        return default;
    }

    private void SetIconForType(NodeType type)
    {
        iconImage.sprite = GetMapping(type).icon;
    }

    /// <summary>
    /// isCurrentNode is stored before the switch because the Visited case and OnPointerClick both
    /// read it.
    /// </summary>
    public void SetState(NodeState state, bool animate = false, bool isCurrentNode = false)
    {
        currentState = state;
        this.isCurrentNode = isCurrentNode;

        UIEffectsConfig ui = SharedConfig.Instance.UIEffects;
        float duration = SharedConfig.Instance.Animation.TooltipFadeInDuration;

        switch (state)
        {
            case NodeState.Unavailable:
                SetGreyscale(true, animate, duration);
                SetBackgroundTint(Color.white, 0f, animate, duration);
                SetIconOutline(Color.black, false);
                // An unavailable node still takes raycasts while it is the hover source, so the
                // pointer-exit that ends its preview is not lost when the preview repaints it.
                canvasGroup.blocksRaycasts = isPreviewSource;
                break;

            case NodeState.Visited:
                SetGreyscale(false, animate, duration);
                SetBackgroundTint(ui.MapVisitedBackgroundColor, 1f, animate, duration);
                SetIconOutline(ui.MapVisitedOutlineColor, isCurrentNode);
                // Visited nodes ignore the pointer except the current shop node, which stays
                // clickable to reopen its window, and a node that is mid-preview.
                canvasGroup.blocksRaycasts = isPreviewSource || (isCurrentNode && node.Type == NodeType.Shop);
                break;

            case NodeState.Available:
                SetGreyscale(false, animate, duration);
                SetBackgroundTint(ui.MapAvailableBackgroundColor, 1f, animate, duration);
                SetIconOutline(ui.MapAvailableOutlineColor, true);
                canvasGroup.blocksRaycasts = true;
                break;

            case NodeState.Potential:
                SetGreyscale(false, animate, duration);
                SetBackgroundTint(ui.MapPotentialBackgroundColor, 1f, animate, duration);
                SetIconOutline(Color.black, false);
                canvasGroup.blocksRaycasts = true;
                break;
        }
    }

    private void SetGreyscale(bool enabled, bool animate, float duration)
    {
        UIEffectsConfig ui = SharedConfig.Instance.UIEffects;
        float greyTarget = enabled ? 1f : 0f;
        float darkenTarget = ui.GreyscaleDarken;

        // Killing the running tween first stops an older fade from overriding the new target
        // part-way through.
        greyscaleTween?.Kill();
        if (animate)
        {
            // Darken updates instantly (no animation) since it defines the state
            greyscaleTween = DOTween.Sequence().Join(iconMaterial.DOFloat(greyTarget, GreyscaleId, duration)).Join(backgroundMaterial?.DOFloat(greyTarget, GreyscaleId, duration));
        }
        else
        {
            iconMaterial.SetFloat(GreyscaleId, greyTarget);
            backgroundMaterial?.SetFloat(GreyscaleId, greyTarget);
        }

        // Darken is set directly in both branches, so only the greyscale amount itself fades.
        iconMaterial.SetFloat(GreyscaleDarkenId, darkenTarget);
        backgroundMaterial?.SetFloat(GreyscaleDarkenId, darkenTarget);
    }

    private void SetBackgroundTint(Color color, float strength, bool animate, float duration)
    {
        // Nodes without a background image have no background material, so tint is skipped
        // entirely.
        if (backgroundMaterial == null) return;

        tintStrengthTween?.Kill();
        tintColorTween?.Kill();
        if (animate)
        {
            tintStrengthTween = backgroundMaterial.DOFloat(strength, TintStrengthId, duration);
            tintColorTween = backgroundMaterial.DOColor(color, TintColorId, duration);
        }
        else
        {
            backgroundMaterial.SetFloat(TintStrengthId, strength);
            backgroundMaterial.SetColor(TintColorId, color);
        }
    }

    private void SetIconOutline(Color color, bool enabled)
    {
        iconOutline.SetColor(color);
        iconOutline.enabled = enabled;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // wasAvailableBeforePreview keeps the node clickable if the player previewed it and
        // then visited it mid-preview; the real node is still Available beneath the preview.
        // The current shop node is Visited but still clickable so its window can
        // be re-shown.
        bool clickable = currentState == NodeState.Available ||
                         wasAvailableBeforePreview ||
                         (currentState == NodeState.Visited && isCurrentNode && node.Type == NodeType.Shop);

        if (clickable)
        {
            mapManager.OnNodeClicked(node);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // Only Available and Potential nodes show a tooltip and start a preview; Visited and
        // Unavailable hovers do nothing.
        if (currentState == NodeState.Available || currentState == NodeState.Potential)
        {
            base.OnPointerEnter(eventData);
            float hoverDelay = SharedConfig.Instance.Animation.TooltipHoverDelay;
            // Captured before the preview can repaint this node, so OnPointerClick still sees it
            // as clickable.
            wasAvailableBeforePreview = (currentState == NodeState.Available);
            isPreviewSource = true;
            previewStarted = false;
            previewDelayTween = DOVirtual.DelayedCall(hoverDelay, () =>
            {
                previewStarted = true;
                mapManager.StartPreview(node);
            });
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // Killing the delay here means a quick pass over the node never calls StartPreview.
        previewDelayTween?.Kill();
        previewDelayTween = null;

        if (isPreviewSource)
        {
            isPreviewSource = false;
            wasAvailableBeforePreview = false;
            if (previewStarted)
            {
                mapManager.EndPreview();
            }
            // Cleared even when the preview never fired so the next hover starts from a clean
            // state.
            previewStarted = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Tweens are killed before the materials are destroyed so none of them writes to a
        // destroyed material.
        previewDelayTween?.Kill();
        greyscaleTween?.Kill();
        tintStrengthTween?.Kill();
        tintColorTween?.Kill();
        if (iconMaterial != null) Destroy(iconMaterial);
        if (backgroundMaterial != null) Destroy(backgroundMaterial);
    }
    
    protected override ITooltipContent GetTooltipContent()
    {
        NodeTypeMapping mapping = GetMapping(node.Type);

        return new TextTooltipContent(
            title: mapping.displayName,
            description: string.IsNullOrEmpty(mapping.description)
                ? null
                : mapping.description
        );
    }
}
