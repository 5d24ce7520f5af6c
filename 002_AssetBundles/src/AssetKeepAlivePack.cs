/*
 * Editor-creatable ScriptableObject asset that holds an index and three lists of audio clips:
 * sound effects, music and ambient.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ROMANCE/Create assetKeepAlivePackX", fileName = "assetKeepAlivePackX", order = 1)]
public class AssetKeepAlivePack : ScriptableObject
{
	public int index;

	public List<AudioClip> sfxList;

	public List<AudioClip> musicList;

	public List<AudioClip> ambientList;
}
