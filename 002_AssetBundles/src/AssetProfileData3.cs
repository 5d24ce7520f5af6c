/*
 * Asset created from the editor menu that holds three sprite lists, one each for small gifts,
 * large gifts and trade matches.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetProfileData3", menuName = "ROMANCE/Create assetProfileData3", order = 1)]
public class AssetProfileData3 : ScriptableObject
{
    public List<Sprite> smallGiftSprites;

    public List<Sprite> largeGiftSprites;

    public List<Sprite> tradeMatchSprites;
}
