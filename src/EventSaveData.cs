/*
 * Holds an event's GUID, its current page GUID and string context variables.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EventSaveData
{
    public string eventGuid;
    public string currentPageGuid;
    public Dictionary<string, string> contextVars;
}
