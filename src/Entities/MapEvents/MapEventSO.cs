/*
 * Holds a map event's data as an abstract ScriptableObject asset: a name, one sprite per
 * direction, a list of initial actions, and per-direction arrays of button texts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Entities.MapEvents
{
    [CreateAssetMenu(fileName = "MapEvent")]
    public abstract class MapEventSO : ScriptableObject
    {
        public string eventName; 
        public Sprite rightSprite;
        public Sprite leftSprite;
        public Sprite upSprite;
        public Sprite downSprite;

        public List<AbstractAction> InitialActions;
        public string[] RightButtonTexts;
        public string[] LeftButtonTexts;
        public string[] UpButtonTexts;
        public string[] DownButtonTexts;
        
    }
}
