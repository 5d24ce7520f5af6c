/*
 * Stores two lists, anthologies and story headers, as an asset created from the ROMANCE editor
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetHeadersPack2", menuName = "ROMANCE/Create assetHeadersPack2",order = 1)]
public class AssetHeadersPack2 : ScriptableObject
{
    public List<AssetAnthology> anthologiesList;
    public List<AssetStoryHeader> storyHeadersList;
}
