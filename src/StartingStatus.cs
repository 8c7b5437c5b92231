/*
 * Serializable pair of a status and its number of stacks.
 */
using System;
using UnityEngine;

[Serializable]
public struct StartingStatus
{
    public Status status;
    public int stacks;
}
