/*
 * Draws a UI line image between two map nodes and colors it by a line state. PositionBetween maps
 * both nodes' world positions into the line's parent space, anchors the line at the start point,
 * stretches its width to the distance and rotates it toward the end. SetState picks a color from
 * shared config and either sets it at once or tweens it, killing any running tween first.
 * Initialize only records the endpoint nodes and does not position the line.
 */
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地图连接线组件：显示两个节点之间的路线
/// </summary>
public class MapConnectionLine : MonoBehaviour
{
    [SerializeField]
    private Image lineImage;

    private RectTransform rectTransform;
    /// <summary>
    /// Kept so a later SetState or OnDestroy can kill a running fade before it keeps writing to the
    /// image.
    /// </summary>
    private Tween colorTween;

    [SerializeReference]
    public MapNode fromNode;

    [SerializeReference]
    public MapNode toNode;

    private void Awake()
    {
        // PositionBetween uses this cached value, so it relies on Awake having run.
        rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// 初始化连接：设置源节点和目标节点
    /// </summary>
    public void Initialize(MapNode from, MapNode to)
    {
        fromNode = from;
        toNode = to;
    }

    /// <summary>
    /// 设置线条状态（可选颜色渐变动画）
    /// </summary>
    public void SetState(LineState state, bool animate = false)
    {
        UIEffectsConfig config = SharedConfig.Instance.UIEffects;

        // 根据状态确定目标颜色
        Color targetColor = state switch
        {
            LineState.Visited => config.MapLineVisitedColor,
            LineState.Available => config.MapLineAvailableColor,
            LineState.Potential => config.MapLinePotentialColor,
            _ => config.MapLineUnavailableColor,
        };

        // 如果正在播放颜色动画，终止它以应用新状态
        colorTween?.Kill();

        // 根据动画标志决定渐变或直接更新颜色
        if (animate)
        {
            // The fade reuses the tooltip fade-in duration.
            float duration = SharedConfig.Instance.Animation.TooltipFadeInDuration;
            colorTween = lineImage.DOColor(targetColor, duration);
        }
        else
        {
            lineImage.color = targetColor;
        }
    }

    /// <summary>
    /// 计算并设置线条的位置和旋转，连接两个节点
    /// </summary>
    public void PositionBetween(RectTransform from, RectTransform to)
    {
        // 获取两个节点在父容器中的位置
        Vector2 fromPos = GetPositionInParent(from);
        // Example: from (0,0) to (100,100) gives length about 141.4 and angle 45 degrees.
        Vector2 toPos = GetPositionInParent(to);

        // 计算两点之间的方向向量
        Vector2 direction = toPos - fromPos;

        // 线条长度 = 两点距离
        float length = direction.magnitude;

        // 线条角度 = 方向向量的反正切值（转换为度数）
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        // 线条从起点开始
        // 设置线条位置（起点）
        rectTransform.anchoredPosition = fromPos;

        // 设置线条长度
        rectTransform.sizeDelta = new Vector2(length, rectTransform.sizeDelta.y);

        // 设置线条旋转角度
        rectTransform.rotation = Quaternion.Euler(0, 0, angle);
    }

    private void OnDestroy()
    {
        colorTween?.Kill();
    }

    private Vector2 GetPositionInParent(RectTransform target)
    {
        // Maps the target's world position into the line's parent space, so both endpoints share
        // one coordinate space.
        return (rectTransform.parent as RectTransform).InverseTransformPoint(target.position);
    }
}
