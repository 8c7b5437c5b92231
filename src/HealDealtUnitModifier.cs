/*
 * Serializable modifier subtype with no own members beyond base fields.
 */
using System;
using UnityEngine;

[Serializable]
public class HealDealtUnitModifier : AbstractUnitModifier
{
}
