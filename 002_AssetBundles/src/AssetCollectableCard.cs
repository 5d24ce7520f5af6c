/*
 * ScriptableObject asset, created from the editor's asset menu, holding an index, a list of sprite
 * frames and the seconds between frame changes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "assetCollectableCardX", menuName = "ROMANCE/Create assetCollectableCardX", order = 1)]
public class AssetCollectableCard : ScriptableObject
{
    public int index;
    public List<Sprite> frames;
    public float frameChangeInterval = 0.1f;
}
