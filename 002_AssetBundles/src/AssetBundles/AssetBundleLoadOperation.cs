/*
 * Waits for a named asset bundle by asking the bundle manager until it returns the bundle or an
 * error. HasError does the lookup and caches both results, while IsFinished and IsReady only read
 * those cached fields.
 */
using UnityEngine;

namespace AssetBundles {
	public class AssetBundleLoadOperation : SceneLoadOperation {
		public string BundleName;

		protected string LoadError;

		protected AssetBundleHolder LoadedBundle;

		public override string GetStatusText() {
			return BundleName;
		}

		public override bool IsFinished() {
			if (LoadedBundle == null && LoadError != null) {
				Debug.LogError("AssetBundleEmptyOperation: " + LoadError);
				return true;
			}
			return LoadedBundle != null;
		}

		public override bool HasError() {
			// Once either result is cached, the manager is not queried again.
			if (LoadedBundle != null || LoadError != null) {
				return false;
			}
			LoadedBundle = AssetBundleManager.GetLoadedAssetBundle(BundleName, out LoadError);
			if (LoadedBundle != null) {
				return false;
			}
			// Reached whenever the lookup returns no bundle, whether or not it also set LoadError.
			return true;
		}

		public AssetBundleLoadOperation(string bundleName) {
			BundleName = bundleName;
		}

		public override bool IsReady() {
			return LoadedBundle == null && LoadError != null;
		}
	}
}
