/*
 * Sets the sprite of a serialized Image, either from a status's icon or from a given sprite; both
 * methods do nothing when no Image is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusIconButtonLogic : MonoBehaviour
{
    [SerializeField] private Image targetIconImage;

    public void SetStatusIconSprite(Status status)
    {
        if (targetIconImage != null)
        {
            targetIconImage.sprite = status.Icon; 
        }
    }
    public void SetDealDamageSprite(Sprite sprite)
    {
        if (targetIconImage != null)
        {
            targetIconImage.sprite = sprite;
        }
    }
}
