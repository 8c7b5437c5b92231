/*
 * Tooltip view contract that exposes its GameObject and RectTransform and is initialized from one
 * content item.
 */
using UnityEngine;

public interface ITooltipView
{
    GameObject GameObject { get; }
    RectTransform RectTransform { get; }
    void Initialize(ITooltipContent content);
}
