/*
 * Stores a folder's AssetBundleManifest in the manager once its bundle request is done, using
 * LoadPriority as the folder index.
 */
namespace AssetBundles
{
	// Loads a folder's AssetBundleManifest and hands it to the manager. IsReady is true when that failed.
	public class ManifestOperation : AssetBundleLoadAssetOperationFull
	{
		public ManifestOperation(int folderIndex, string bundleName, string assetName, System.Type type)
			: base(folderIndex, bundleName, assetName, type)
		{
		}

		public override bool HasError()
		{
			// Keeps polling while the base operation does and the bundle request is not done.
			if (base.HasError() && !(BundleRequest != null && BundleRequest.isDone)) return true;
			if (ErrorMessage == null && !AssetBundleManager.ManifestInitialized(LoadPriority))
			{
				// A bundle without the manifest asset ends with ErrorMessage set.
				UnityEngine.AssetBundleManifest manifest = LoadAsset<UnityEngine.AssetBundleManifest>();
				if (manifest != null) AssetBundleManager.SetManifest(LoadPriority, manifest);
				else ErrorMessage = "Asset bundle " + AssetBundleName + " holds no AssetBundleManifest.";
			}
			return false;
		}

		public override bool IsReady()
		{
			return ErrorMessage != null;
		}
	}
}
