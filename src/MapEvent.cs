using UnityEngine;

/// <summary>
/// A map event: its name and the page it opens on.
/// </summary>
[CreateAssetMenu(fileName = "New Event", menuName = "Game/Map Event")]
public class MapEvent : ScriptableObject
{
    public string guid;
    public LocalizedString Name;
    public EventPage startingPage;
}
