/*
 * Serializable pairing of an enemy intention kind with its icon and a localized description.
 */
using System;
using UnityEngine;

[Serializable]
public struct IntentionMapping
{
    public EnemyIntentionKind intentionKind;
    public Sprite icon;

    [LocalizedTextArea(minLines: 1, maxLines: 2)]
    public LocalizedString description;
}
