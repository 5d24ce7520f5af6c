/*
 * Serializable link to a component by id, with integer offsets and an overlay position left
 * unchanged by default.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AvatarComponentDependencyDesc
{
    public string dstComponentId;
    public int offsetX;
    public int offsetY;
    public OverlayHierarchyPosition hierarchyPosition = OverlayHierarchyPosition.unchanged;
}
