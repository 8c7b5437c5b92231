using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One choice on an event page: its effects, the requirements to pick it and the page it leads to
/// (null ends the event).
/// </summary>
[Serializable]
public class EventChoice
{
    public string guid;
    public LocalizedString text;
    public EventPage nextPage;
    [SerializeReference]
    public List<IEventEffect> effects = new();
    [SerializeReference]
    public List<IChoiceRequirement> requirements = new();

    /// <summary>
    /// True when every requirement allows the choice.
    /// </summary>
    public bool CanChoose(RunData runData) => requirements.All(r => r.CanChoose(runData));
}
