/*
 * A ScriptableObject asset holding TextAssetCollection entries, an empty list by default.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetTextPack : ScriptableObject
{
	public List<TextAssetCollection> textAssetsCollection = new List<TextAssetCollection>();
}
