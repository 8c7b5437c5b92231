/*
 * Empty subtype of the modifier base, told apart only by type.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageTakenUnitModifier : AbstractUnitModifier
{
}
