/*
 * Defers a bundle-dependent operation until the subclass reports IsReady2, then starts it exactly
 * once. HasError acts as the per-poll tick: it starts the operation when ready, adds the frame's
 * delta time to StartTime, and returns true until the operation has started. IsFinished reports
 * the same started flag.
 */
using UnityEngine;

namespace AssetBundles
{
	public abstract class AssetBundleWaitOperation : SceneLoadOperation
	{
		protected abstract bool IsReady2 { get; }

		public abstract string GetOperationName();

		protected abstract void StartOperation();

		public string ResultText
		{
			get
			{
				return this.resultTextValue;
			}
			protected set
			{
				this.resultTextValue = value;
			}
		}

		public AssetBundleWaitOperation(string bundleName)
		{
			this.BundleName = bundleName;
		}

		public AssetBundleHolder LoadedBundle
		{
			get
			{
				return this.loadedBundleValue;
			}
			protected set
			{
				this.loadedBundleValue = value;
			}
		}

		public string BundleName
		{
			get
			{
				return this.bundleNameValue;
			}
			private set
			{
				this.bundleNameValue = value;
			}
		}

		public override bool HasError()
		{
			if (!this.started && this.IsReady2)
			{
				this.StartOperation();
				this.started = true;
			}
			// This runs on every poll, both before and after the start, so StartTime counts the
			// seconds spent polling.
			this.StartTime += Time.deltaTime;
			return !this.started;
		}

		public override bool IsFinished()
		{
			return this.started;
		}

		private bool started;

		private string bundleNameValue;

		private AssetBundleHolder loadedBundleValue;

		private string resultTextValue;
	}
}
