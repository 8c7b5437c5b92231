/*
 * Adds no members to the base; only its type differs.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageDealtUnitModifier : AbstractUnitModifier
{
}
