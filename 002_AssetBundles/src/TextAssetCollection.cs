/*
 * Serializable list of text assets tagged with a hint category, defaulting to common.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class TextAssetCollection
{
    public List<TextAsset> textAssets;
    public LoadingHintCategory nameHint = LoadingHintCategory.common;
}
