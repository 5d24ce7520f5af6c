/*
 * Editor-creatable ScriptableObject asset holding a list of sprites in wheelStarsSprites.
 */
using UnityEngine;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace

[CreateAssetMenu(fileName = "assetProfileData4", menuName = "ROMANCE/Create assetProfileData4", order = 1)]
public class AssetProfileData4 : ScriptableObject
{
    public List<Sprite> wheelStarsSprites;
}
