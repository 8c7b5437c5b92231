using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One branch of a ChooseAction: the text shown for it and the actions it runs.
/// </summary>
[Serializable]
public class ChoiceBranch
{
    public LocalizedString description;
    [SerializeReference]
    public List<AbstractAction> actions = new();

    /// <summary>
    /// The branch is playable when every one of its actions is.
    /// </summary>
    public bool CanPlay(BattleCardManager cardManager, CardView card) => actions.All(a => a.CanPlay(cardManager, card));
}
