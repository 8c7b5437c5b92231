/*
 * Forwards pointer clicks and hovers on a battle unit to the shared Targeting object, and shows
 * the unit's selection highlight only while targeting is active and the unit passes its validity
 * check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleUnitTargetingHandler : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [HideInInspector] public Targeting targeting;
    public Image selection;
    public RuntimeBattleUnit unit;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!targeting.gameObject.activeSelf)
            return;
        targeting.SelectTarget(unit);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!targeting.gameObject.activeSelf)
            return;
        
        if (!targeting.IsValidUnitTarget(unit))
            return;
        
        if (eventData.pointerEnter){
            targeting.hoveringUnit = true;
        }
        
        selection.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Exit skips the active check, so the hover flag and highlight are cleared even if
        // targeting was switched off mid-hover.
        targeting.hoveringUnit = false;
        selection.gameObject.SetActive(false);
    }
}
