/*
 * Loads one asset of a given name and type from an asset bundle asynchronously. HasError is the
 * polling step: it starts the request once the manager reports the bundle loaded, records an error
 * on a dependency deadlock, and returns true while work remains. IsFinished and LoadAsset read the
 * BundleRequest it creates.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
	public class AssetBundleLoadAssetOperationFull : AssetLoader
	{
		public override string GetStatusText()
		{
			return this.AssetBundleName;
		}

		public override bool IsReady()
		{
			return this.BundleRequest == null && this.ErrorMessage != null;
		}

		public override bool IsFinished()
		{
			if (this.BundleRequest == null && this.ErrorMessage != null)
			{
				Debug.LogError("AssetBundleLoadAssetOperationFull: " + this.ErrorMessage);
				return true;
			}
			return this.BundleRequest != null && this.BundleRequest.isDone;
		}

		public override bool HasError()
		{
			if (this.BundleRequest == null && this.ErrorMessage == null)
			{
				// ErrorMessage is overwritten through the out argument on each such poll, and a
				// non-null value makes later polls return false before any request exists.
				AssetBundleHolder loadedAssetBundle = AssetBundleManager.GetLoadedAssetBundle(this.AssetBundleName, out this.ErrorMessage);
				if (loadedAssetBundle != null)
				{
					this.BundleRequest = loadedAssetBundle.Bundle.LoadAssetAsync(this.AssetName, this.AssetType);
				}
				else if (AssetBundleManager.AssetBundleDependencyDeadLock(this.AssetBundleName) && this.NextIndex() > SceneLoadOperation.OneMinuteDelay)
				{
					SceneLoadOperation.IsPaused = true;
					this.ErrorMessage = "Asset bundle " + this.AssetBundleName + " encountered a dependency deadlock. Aborting.";
				}
				return true;
			}
			if (this.ErrorMessage != null)
			{
				return false;
			}
			if (!this.BundleRequest.isDone)
			{
				return true;
			}
			if (this.BundleRequest.asset != null)
			{
				return false;
			}
			// A finished request whose asset is null also returns true here, so the caller keeps
			// polling.
			return true;
		}

		public AssetBundleLoadAssetOperationFull(int priority, string bundleName, string assetName, Type type)
		{
			this.LoadPriority = priority;
			this.AssetBundleName = bundleName;
			this.AssetName = assetName;
			this.AssetType = type;
		}

		public override T LoadAsset<T>()
		{
			if (this.BundleRequest != null && this.BundleRequest.isDone)
			{
				return this.BundleRequest.asset as T;
			}
			return default(T);
		}

		public string AssetBundleName;

		public int LoadPriority;

		protected string AssetName;

		protected string ErrorMessage;

		protected Type AssetType;

		protected AssetBundleRequest BundleRequest;
	}
}
