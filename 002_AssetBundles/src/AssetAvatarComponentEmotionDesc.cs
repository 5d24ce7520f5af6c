/*
 * A serializable pair of an EmotionType and the Sprite drawn for it.
 */
using UnityEngine;

[System.Serializable]
public class AssetAvatarComponentEmotionDesc
{
	public EmotionType type;
	public Sprite sprite;
}
