/*
 * Serializable holder for the list of actions in one turn.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct TurnActions
{
    /// <summary>
    /// SerializeReference lets Unity keep each AbstractAction element's concrete subclass and its
    /// fields.
    /// </summary>
    [SerializeReference]
    public List<AbstractAction> actions;
}
