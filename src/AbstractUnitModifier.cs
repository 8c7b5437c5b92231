/*
 * Serializable base for unit modifiers: added-value getter, nullify flag, source, multiplier.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class AbstractUnitModifier
{
    [SerializeReference]
    public AbstractGetter addValue;
    public bool nullifyValue;
    [NonSerialized]
    public object source;
    public float multValue = 1f;
}
