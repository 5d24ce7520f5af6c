/*
 * Extends AssetCdnDepot with a serialized list of sub-depots, creatable from the editor.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetCdnDepot2X", menuName = "ROMANCE/Create assetCdnDepot2X", order = 1)]
public class AssetCdnDepot2 : AssetCdnDepot
{
	public List<AssetCdnSubDepot> subDepots;
}
