/*
 * Holds a bundle's name, URL suffix and hash text; InitializeRoutine appends BundleUrl to the
 * folder URL.
 */
namespace AssetBundles
{
	public class BundleManifestEntry
	{
		public string BundleName;
		public string BundleUrl;
		public string BundleHash;
	}
}
