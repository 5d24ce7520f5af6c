/*
 * Editor-creatable Unity asset grouping anthology and story header lists with a text asset of
 * recommendation balance data.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "assetHeadersPack", menuName = "ROMANCE/Create assetHeadersPack", order = 1)]
public class AssetHeadersPack : ScriptableObject
{
    public List<AssetAnthology> anthologiesList;
    public List<AssetStoryHeader> storyHeadersList;
    public TextAsset recommendatioAlgorithmBalance;
}
