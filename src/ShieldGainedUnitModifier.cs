/*
 * Empty serializable subclass; all data lives in base modifier fields.
 */
using System;
using UnityEngine;

[Serializable]
public class ShieldGainedUnitModifier : AbstractUnitModifier
{
}
