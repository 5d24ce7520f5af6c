/*
 * Exposes one static, mutable manifest entry whose bundle name, URL and hash fields are fixed
 * strings.
 */
namespace AssetBundles
{
	public static class ManifestHashConfig
	{
		public static BundleManifestEntry HashSettings = new BundleManifestEntry
		{
			BundleName = "asset_manifest_hash",
			BundleUrl = "AssetBundleManifestHash",
			BundleHash = "Assets/AssetBundleManifestHash.txt"
		};
	}
}
