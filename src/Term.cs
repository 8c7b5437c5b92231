using System;
using UnityEngine;

/// <summary>
/// A glossary entry shown as a tooltip for "{t}" annotations and TermTooltipHandler.
/// </summary>
[Serializable]
public class Term
{
    public LocalizedString Name;
    [LocalizedTextArea(2, 5)]
    public LocalizedString Description;
    public Sprite Icon;
}
