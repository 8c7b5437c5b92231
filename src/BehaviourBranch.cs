using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BehaviourBranch
{
    public string name;

    [SerializeReference]
    public BoolGetter condition;

    public List<TurnActions> actions; // actions performed each turn if the getter is true
}
