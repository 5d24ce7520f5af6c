/*
 * Loads a scene from an asset bundle in stages, driven by repeated polling. HasError waits until
 * AssetBundleManager reports the bundle as loaded, then starts SceneManager.LoadSceneAsync once.
 * IsFinished and IsReady read the resulting state. The Error and Operation fields carry that state
 * from one call to the next. When activation is deferred, the started operation goes into the
 * shared SceneLoadOperation.PendingOperations list. A detected dependency deadlock sets the shared
 * SceneLoadOperation.IsPaused flag.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
	public class AssetBundleSceneOperation : SceneLoadOperation
	{
		public AssetBundleSceneOperation(String bundleName, String sceneName, bool isAdditive, bool activateOnLoad = true)
		{
			this.BundleName = bundleName;
			this.SceneName = sceneName;
			this.IsAdditive = isAdditive;
			this.ActivateOnLoad = activateOnLoad;
		}

		/// <summary>
		/// Works as the poll step. It returns true only while it is still waiting for the bundle
		/// and no error is stored. Once the scene load has started or an error is recorded, it
		/// returns false and later calls do nothing.
		/// </summary>
		public override bool HasError()
		{
			// This guard keeps LoadSceneAsync from being started a second time on later polls.
			if (this.Operation != null || this.Error != null)
			{
				return false;
			}
			// The out argument writes straight into Error. Any message the manager gives is kept
			// even when the bundle comes back null, and the next call then returns false at the
			// first check.
			if (AssetBundleManager.GetLoadedAssetBundle(this.BundleName, out this.Error) != null)
			{
				// IsAdditive false maps to LoadSceneMode.Single, which replaces the loaded scenes;
				// true maps to LoadSceneMode.Additive, which adds the scene alongside them.
				this.Operation = SceneManager.LoadSceneAsync(this.SceneName, (!this.IsAdditive) ? LoadSceneMode.Single : LoadSceneMode.Additive);
				if (this.Operation != null)
				{
					// While allowSceneActivation is false, Unity holds the load at progress 0.9
					// until the flag is set to true. This is why IsFinished counts 0.9 as finished
					// for deferred loads.
					this.Operation.allowSceneActivation = this.ActivateOnLoad;
					if (!this.ActivateOnLoad)
					{
						SceneLoadOperation.PendingOperations.Add(this.Operation);
					}
				}
				return false;
			}
			// Gives up only when the manager reports a deadlock and NextIndex() is also greater
			// than OneMinuteDelay. In every other case the method keeps returning true.
			if (AssetBundleManager.AssetBundleDependencyDeadLock(this.BundleName) && this.NextIndex() > SceneLoadOperation.OneMinuteDelay)
			{
				SceneLoadOperation.IsPaused = true;
				this.Error = "Asset bundle " + this.BundleName + " encountered a dependency deadlock. Aborting.";
			}
			return true;
		}

		public override string GetStatusText()
		{
			return this.BundleName;
		}

		/// <summary>
		/// Counts as finished in three cases: a failure before any operation existed (logged here),
		/// a deferred load held at 0.9, or a load that reports isDone.
		/// </summary>
		public override bool IsFinished()
		{
			if (this.Operation == null && this.Error != null)
			{
				Debug.LogError("AssetBundleLoadLevelOperation: " + this.Error);
				return true;
			}
			if (this.Operation != null && !this.Operation.allowSceneActivation && this.Operation.progress >= 0.9f)
			{
				return true;
			}
			return this.Operation != null && this.Operation.isDone;
		}

		/// <summary>
		/// True only in the failure case, where an error is stored and no operation was ever
		/// started.
		/// </summary>
		public override bool IsReady()
		{
			return this.Operation == null && this.Error != null;
		}

		public String BundleName;

		protected String SceneName;

		protected bool IsAdditive;

		protected String Error;

		protected AsyncOperation Operation;

		protected bool ActivateOnLoad;
	}
}
