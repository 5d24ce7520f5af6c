/*
 * A Unity asset type holding one serialized integer, which can be created from the editor's Create
 * menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "assetAvatarExtensionPackHeader", menuName = "ROMANCE/Create assetAvatarExtensionPackHeader", order = 1)]
public class AssetAvatarExtensionPackHeader : ScriptableObject
{
    public int index;
}
