/*
 * Serializable pairing of an asset bundle folder identifier with a sub-depot string id.
 */
using System;

[Serializable]
public class AssetCdnSubDepot
{
	public AnthologyId assetBundleFolder;
	
	public string subDepotId;
	
	public AssetCdnSubDepot(AnthologyId folder, string depotId)
	{
		assetBundleFolder = folder;
		subDepotId = depotId;
	}
}
