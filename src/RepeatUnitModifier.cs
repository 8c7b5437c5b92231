/*
 * Adds nothing to the base; code can distinguish it by type.
 */
using System;
using UnityEngine;

[Serializable]
public class RepeatUnitModifier : AbstractUnitModifier
{
}
