/*
 * Editor-creatable asset that pairs one pack header with a list of avatar extension entries.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetAvatarExtensionPackX", menuName = "ROMANCE/Create assetAvatarExtensionPackX", order = 1)]
public class AssetAvatarExtensionPack : ScriptableObject
{
	public AssetAvatarExtensionPackHeader header;

	public List<AssetAvatarExtension> extensions;
}
