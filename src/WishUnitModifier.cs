/*
 * Declares no members; inherited modifier fields carry all its data.
 */
using System;
using UnityEngine;

[Serializable]
public class WishUnitModifier : AbstractUnitModifier
{
}
