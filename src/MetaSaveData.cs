/*
 * Holds a save's version and timestamp alongside total playtime, a played-before flag, completed
 * runs and a set of selected choice GUIDs.
 */
using System.Collections.Generic;

public class MetaSaveData
{
    public int version;
    public long timestamp;

    public float totalPlaytimeSeconds;
    public bool hasPlayedBefore;
    public int runsCompleted;
    public HashSet<string> selectedChoiceGuids = new HashSet<string>();
}
