/*
 * Once the base load reports no error and no ErrorMessage is set, reads the loaded TextAsset and
 * saves its text to PlayerPrefs under a key built from LoadPriority.
 */
using UnityEngine;

namespace AssetBundles {
	public class LoadManifestHashOperation : AssetBundleLoadAssetOperationFull {
		public LoadManifestHashOperation(int loadPriority, string assetBundleName, string assetName, System.Type type)
			: base(loadPriority, assetBundleName, assetName, type) {
		}

		public override bool HasError() {
			if (!base.HasError()) {
				if (ErrorMessage != null) {
					return false;
				}
				TextAsset textAsset = LoadAsset<TextAsset>();
				if (textAsset != null) {
					// Save writes the preference to disk straight away.
					PlayerPrefs.SetString(AssetBundleManager.GetAssetBundleManifestPrefsKey(LoadPriority), textAsset.text);
					PlayerPrefs.Save();
				}
				else {
					Debug.LogError("AssetBundleLoadManifestHashBundleOperation: Could not get asset bundle manifest hash from remote hash container bundle.");
				}
				// A missing text asset is only logged, and the method still reports no error.
				return false;
			}
			return true;
		}
	}
}
