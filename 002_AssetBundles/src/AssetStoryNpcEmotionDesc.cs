/*
 * Serializable pairing of an EmotionType with the Sprite used for it.
 */
using UnityEngine;

[System.Serializable]
public class AssetStoryNpcEmotionDesc
{
	public EmotionType type;
	public Sprite sprite;
}
