/*
 * Unity ScriptableObject asset, created from the editor's Create menu, holding an index and three
 * sprite lists.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetProfilePack", menuName = "ROMANCE/Create assetProfilePackX", order = 1)]
public class AssetProfilePack : ScriptableObject
{
	public int index;
	public List<Sprite> publicProfileThemes;
	public List<Sprite> publicProfileChars;
	public List<Sprite> publicProfileCutscenes;
}
