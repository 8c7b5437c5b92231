/*
 * Manages one tooltip from delayed appearance to removal. Show starts a delay that ignores time
 * scale. When it ends, the content creates its view under the parent, the view is initialized, an
 * optional callback runs, and the view is placed beside an anchor rect or at a screen point before
 * fading in from zero alpha. Hide kills pending tweens and destroys any view, so it works at any
 * stage, including during the delay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TooltipDisplay
{
    private ITooltipContent content;
    private Transform parent;
    private RectTransform anchorRect;
    private System.Action<ITooltipView> onViewCreated;
    /// <summary>
    /// Set only by the screen-point constructor, and chooses screen-point placement over the
    /// anchor.
    /// </summary>
    private bool useScreenPoint;
    private Vector2 screenPoint;

    private ITooltipView currentView;
    private Tween delayTween;
    private Tween fadeTween;
    private CanvasGroup canvasGroup;

    /// <summary>
    /// False during the delay and after Hide; true only once the view exists.
    /// </summary>
    public bool IsVisible => currentView != null;

    /// <summary>
    /// With a null anchorRect the view is shown without being moved.
    /// </summary>
    public TooltipDisplay(ITooltipContent content, Transform parent, RectTransform anchorRect = null, System.Action<ITooltipView> onViewCreated = null)
    {
        this.content = content;
        this.parent = parent;
        this.anchorRect = anchorRect;
        this.onViewCreated = onViewCreated;
    }

    public TooltipDisplay(ITooltipContent content, Transform parent, Vector2 screenPoint)
    {
        this.content = content;
        this.parent = parent;
        this.screenPoint = screenPoint;
        this.useScreenPoint = true;
    }

    public void Show()
    {
        if (content == null)
            return;

        var animConfig = SharedConfig.Instance.Animation;
        float delay = animConfig.TooltipHoverDelay;

        // The true argument makes the delay ignore Time.timeScale, so tooltips still appear when
        // the game runs at zero time scale.
        delayTween = DOVirtual.DelayedCall(delay, ShowImmediate, true);
    }

    private void ShowImmediate()
    {
        currentView = content.CreateView(parent);
        currentView.Initialize(content);
        onViewCreated?.Invoke(currentView);

        // Fading needs a CanvasGroup, so one is added when the prefab lacks it.
        canvasGroup = currentView.GameObject.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
            canvasGroup = currentView.GameObject.AddComponent<CanvasGroup>();

        // Starts fully transparent, so the view isn't seen at full opacity before the fade runs.
        canvasGroup.alpha = 0f;
        currentView.GameObject.SetActive(true);

        if (useScreenPoint)
            PositionAtScreenPoint();
        else if (anchorRect != null)
            PositionAtAnchor();

        var animConfig = SharedConfig.Instance.Animation;
        float fadeDuration = animConfig.TooltipFadeInDuration;
        // Like the delay, the fade ignores Time.timeScale.
        fadeTween = canvasGroup.DOFade(1f, fadeDuration)
            .SetLink(currentView.GameObject).SetUpdate(true);
    }

    private void PositionAtAnchor()
    {
        var rt = currentView.RectTransform;
        float offset = TextTooltipView.TooltipOffset;

        // Rebuilds the layout now so the corners below reflect the size set by the new content.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rt);

        // GetWorldCorners orders corners bottom-left, top-left, top-right, bottom-right, so index
        // 0 gives the left edge and index 2 the right and top edges.
        Vector3[] anchorCorners = new Vector3[4];
        anchorRect.GetWorldCorners(anchorCorners);
        float leftX = anchorCorners[0].x;
        float rightX = anchorCorners[2].x;
        float topY = anchorCorners[2].y;

        Vector3[] tooltipCorners = new Vector3[4];
        rt.GetWorldCorners(tooltipCorners);
        float tooltipWidth = tooltipCorners[2].x - tooltipCorners[0].x;
        float tooltipHeight = tooltipCorners[2].y - tooltipCorners[0].y;

        float x;
        // The right side is used if the tooltip fits with an 8 unit margin. Example: rightX 1800,
        // offset 10 and width 200 need 2018, which is over a 1920 wide screen, so the tooltip goes
        // left of leftX, pivoted at its top-right so it extends leftward.
        if (rightX + offset + tooltipWidth + 8f <= Screen.width)
        {
            x = rightX + offset;
            rt.pivot = new Vector2(0f, 1f);
        }
        else
        {
            x = leftX - offset;
            rt.pivot = new Vector2(1f, 1f);
        }

        // With the pivot at the top, y is the tooltip's top edge, kept 8 units inside both screen
        // edges. Example: height 300 and topY 200 give y = 308.
        float y = Mathf.Clamp(topY, tooltipHeight + 8f, Screen.height - 8f);

        rt.position = new Vector2(x, y);
    }

    private void PositionAtScreenPoint()
    {
        var rt = currentView.RectTransform;
        float offset = TextTooltipView.TooltipOffset;

        LayoutRebuilder.ForceRebuildLayoutImmediate(rt);

        Vector3[] tooltipCorners = new Vector3[4];
        rt.GetWorldCorners(tooltipCorners);
        float tooltipWidth = tooltipCorners[2].x - tooltipCorners[0].x;
        float tooltipHeight = tooltipCorners[2].y - tooltipCorners[0].y;

        float x;
        // Same side choice and clamping as anchor placement, measured from the single point.
        if (screenPoint.x + offset + tooltipWidth + 8f <= Screen.width)
        {
            x = screenPoint.x + offset;
            rt.pivot = new Vector2(0f, 1f);
        }
        else
        {
            x = screenPoint.x - offset;
            rt.pivot = new Vector2(1f, 1f);
        }

        float y = Mathf.Clamp(screenPoint.y, tooltipHeight + 8f, Screen.height - 8f);

        rt.position = new Vector2(x, y);
    }

    public void Hide()
    {
        delayTween?.Kill();
        fadeTween?.Kill();

        if (currentView != null)
        {
            Object.Destroy(currentView.GameObject);
            currentView = null;
        }

        // The canvas group belonged to the destroyed view, so the reference is dropped as well.
        canvasGroup = null;
    }
}
