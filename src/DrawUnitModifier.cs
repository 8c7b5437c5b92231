/*
 * Inherits every field of the modifier base and declares nothing new.
 */
using System;
using UnityEngine;

[Serializable]
public class DrawUnitModifier : AbstractUnitModifier
{
}
