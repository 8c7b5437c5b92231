using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One page of an event: an image, its text and the choices that lead on.
/// </summary>
[CreateAssetMenu(fileName = "New Event Page", menuName = "Game/Event Page")]
public class EventPage : ScriptableObject
{
    public string guid;
    public Sprite image;
    [LocalizedTextArea(3, 10)]
    public LocalizedString text;
    public List<EventChoice> choices = new();
}
