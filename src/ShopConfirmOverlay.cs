using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Full-target overlay shown while confirming a shop purchase. It is
/// re-parented onto whatever it confirms — a card slot or an
/// artifact slot — so a single overlay covers both. It stretches to the target's rect and
/// draws above it (last sibling), so the semi-transparent background dims only that item.
/// </summary>
public class ShopConfirmOverlay : MonoBehaviour
{
    public Image background;
    public TMP_Text label;

    private Transform homeParent;

    /// <summary>Re-parents onto the target, stretches to its rect and shows it.</summary>
    public void Show(RectTransform target, string text)
    {
        // The first parent is kept as home, so repeated Shows onto different targets still return
        // it to the same place.
        if (homeParent == null)
        {
            homeParent = transform.parent;
        }
        label.text = text;
        RectTransform rect = GetComponent<RectTransform>();
        // worldPositionStays false lets the zero offsets below fit it exactly to the target's
        // rect.
        rect.SetParent(target, false);
        rect.SetAsLastSibling();
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        gameObject.SetActive(true);
    }

    /// <summary>Hides the overlay and restores it to its original parent so the next purchase starts clean.</summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        transform.SetParent(homeParent, false);
    }
}
