using System;
using UnityEngine;

/// <summary>
/// Behaviour of a Status asset, the base of the classes in Statuses/. status points at the owning
/// (cloned) Status; the managers are assigned by the unit just before Attach.
/// </summary>
[Serializable]
public abstract class HardcodedStatus
{
    [HideInInspector]
    public Status status;
    [HideInInspector]
    public BattleUnitManager unitManager;
    [HideInInspector]
    public BattleCardManager cardManager;

    /// <summary>
    /// Called when the status is first applied to a unit.
    /// </summary>
    public abstract void Attach(RuntimeBattleUnit self);

    /// <summary>
    /// Called when the status is removed from the unit; undoes what Attach did.
    /// </summary>
    public abstract void Detach(RuntimeBattleUnit self);

    /// <summary>
    /// Amount added to the unit's max blood when it is saved, for statuses that lower it while
    /// active.
    /// </summary>
    public virtual int GetSavedMaxBloodOffset() => 0;
}
