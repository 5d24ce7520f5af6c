/*
 * Unity asset that pairs one avatar pack header with its list of avatar components, creatable from
 * the editor asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetAvatarPackX", menuName = "ROMANCE/Create assetAvatarPackX", order = 1)]
public class AssetAvatarPack: ScriptableObject
{
    public AssetAvatarPackHeader header;
    public List<AssetAvatarComponent> components;
}
