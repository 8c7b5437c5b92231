/*
 * Serializable record that ties a node type to its icon, localized name and localized description.
 */
using System;
using UnityEngine;

[Serializable]
public struct NodeTypeMapping
{
    public NodeType nodeType;
    public Sprite icon;
    public LocalizedString displayName;

    [LocalizedTextArea(minLines: 2, maxLines: 4)]
    public LocalizedString description;
}
