/*
 * Plays the click sound on each pointer click, and does nothing when AudioManager.Instance is
 * null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIClickSound:MonoBehaviour,IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        AudioManager.Instance?.PlayClickSFX();
    }
}
