/*
 * Abstract card-action base with two targeting flags and a MakeAction hook that does nothing
 * unless overridden.
 */
using Entities.UnitActions;
using Newtonsoft.Json;
using UnityEngine;

namespace Entities;

public abstract class CardActionComponent {
    public bool TargetSelf;
    public bool TargetRandomUnit;
    public virtual void MakeAction() { }
}
