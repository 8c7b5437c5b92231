/*
 * Tooltip data that builds its own view under a given parent transform.
 */
using UnityEngine;

public interface ITooltipContent
{
    ITooltipView CreateView(Transform parent);
}
