/*
 * Asset holding a serialized list of MapEvent entries, empty by default.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EventConfig", menuName = "Game/Configs/Event Config")]
public class EventConfig : ScriptableObject
{
    public List<MapEvent> EventPool = new();
}
