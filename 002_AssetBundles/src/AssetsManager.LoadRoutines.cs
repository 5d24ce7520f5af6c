/*
 * Runs the coroutines that drive asset bundle loads for AssetsManager: factory methods build a
 * hand-written enumerator, copy in the manager, operation, request and bundle name, and return it
 * without running it. On its first step a scene or preload enumerator raises the manager's
 * pendingFolderIndex and yields the request started as a nested coroutine, so Unity resumes it
 * only once the request finishes. It then branches on the operation's Mode to register what was
 * loaded, or sets loadState to Failed. Every path that ends a scene or preload run lowers
 * pendingFolderIndex once, so the counter tracks the routines still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public partial class AssetsManager : MonoBehaviour
{
	private sealed partial class AssetLoadingIterator : IEnumerator<object>, IEnumerator, IDisposable
	{
		/// <summary>
		/// Backing value for both Current getters.
		/// </summary>
		private object currentValue;

		[System.Diagnostics.DebuggerHidden]
		void IDisposable.Dispose()
		{
		}

		bool IEnumerator.MoveNext()
		{
			// Reports no items, so a coroutine started on this enumerator ends on its first step.
			return false;
		}

		object IEnumerator<object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.currentValue;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void IEnumerator.Reset()
		{
			// Restarting is not supported; build a new enumerator instead.
			throw new NotSupportedException();
		}

		object IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.currentValue;
			}
		}
	}

	/// <summary>
	/// Steps a scene bundle load: waits for the request, takes the manager object the scene brought
	/// in, hides it, optionally keeps it across loads and reparents it, then polls until the scene
	/// is loaded and merges it into the active scene.
	/// </summary>
	private sealed class LoadLevelCoroutine : IEnumerator<object>, IEnumerator, IDisposable
	{
		/// <summary>
		/// 0 means not started, 1 waiting on the request coroutine, 2 to 5 polling for the scene
		/// (one value per mode, all handled alike), and -1 running or finished.
		/// </summary>
		private int state;

		private object current;

		/// <summary>
		/// Must be set before the first MoveNext, because every step reads the manager through it.
		/// </summary>
		public AssetsManager Manager;

		public AssetBundles.SceneLoadOperation _request;

		/// <summary>
		/// Supplies Mode, IsLocked and Avatar; it is read without a null check once the request
		/// step is past.
		/// </summary>
		public AvatarState _operation;

		public string _assetBundleName;

		/// <summary>
		/// Polled through SceneManagerUtils and looked up by SceneManager.GetSceneByName for the
		/// merge.
		/// </summary>
		public string _sceneName;

		[System.Diagnostics.DebuggerHidden]
		public LoadLevelCoroutine(int a)
		{
			this.state = a;
		}

		[System.Diagnostics.DebuggerHidden]
		void IDisposable.Dispose()
		{
		}

		bool IEnumerator.MoveNext()
		{
			AssetsManager b = this.Manager;
			switch (this.state)
			{
			case 0:
				this.state = -1;
				// Raised before anything can fail, so each exit path can lower it exactly once.
				b.pendingFolderIndex++;
				AppUtilities.IgnoreMessageA("assetBundleLoadOperationActiveCoroutines:" + b.pendingFolderIndex.ToString());
				if (this._request != null)
				{
					// Yielding the Coroutine returned by StartCoroutine makes Unity resume this
					// enumerator only after the request finishes.
					this.current = b.StartCoroutine((IEnumerator)this._request);
					this.state = 1;
					return true;
				}
				// With no request, control goes straight to the mode check, which then takes the
				// failure path.
				break;
			case 1:
				this.state = -1;
				break;
			case 2:
			case 3:
			case 4:
			case 5:
				// The state is copied and cleared so that, once the merge succeeds, the next
				// MoveNext falls to default and ends.
				int waitState = this.state;
				this.state = -1;
				return this.WaitForSceneMerge(b, waitState);
			default:
				return false;
			}
			// Each mode branch treats a null request, or one whose IsReady() returns true, as a
			// failed load: it logs, sets loadState to Failed, lowers the counter and stops.
			if (this._operation.Mode == AssetBundleKind.AssetBundlePurchasingView)
			{
				if (this._request == null || this._request.IsReady())
				{
					AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + this._assetBundleName);
					b.loadState = StoreInitState.Failed;
					b.pendingFolderIndex--;
					return false;
				}
				// The purchasing view is a single instance stored on the manager, found by type in
				// the loaded scene and hidden at once.
				b.loadTracker.AddCyclesTimerZero(1);
				AppUtilities.IgnoreMessageA("Loaded asset bundle:" + this._assetBundleName);
				b.purchasingViewManager = Object.FindObjectOfType<PurchasingViewManager>();
				b.purchasingViewManager.gameObject.SetActive(false);
				if (this._operation.IsLocked)
				{
					b.purchasingViewManager.DontDestroyOnLoad();
				}
				if (null != this._operation.Avatar)
				{
					// Passing false to SetParent keeps the object's local position, rotation and
					// scale relative to the new parent instead of its world placement.
					b.purchasingViewManager.gameObject.transform.SetParent(this._operation.Avatar.transform, false);
				}
				AssetBundles.AssetBundleManager.UnloadAssetBundle(this._assetBundleName, false);
				// Hands off with wait state 2, so later frames resume in WaitForSceneMerge.
				return this.WaitForSceneMerge(b, 2);
			}
			else if (this._operation.Mode == AssetBundleKind.AssetBundleCutsceneView)
			{
				if (this._request == null || this._request.IsReady())
				{
					AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + this._assetBundleName);
					b.loadState = StoreInitState.Failed;
					b.pendingFolderIndex--;
					return false;
				}
				b.loadTracker.AddCyclesTimerZero(1);
				AppUtilities.IgnoreMessageA("Loaded asset bundle:" + this._assetBundleName);
				b.cutsceneViewManager = Object.FindObjectOfType<CutsceneViewManager>();
				b.cutsceneViewManager.gameObject.SetActive(false);
				if (this._operation.IsLocked)
				{
					b.cutsceneViewManager.DontDestroyOnLoad();
				}
				if (null != this._operation.Avatar)
				{
					b.cutsceneViewManager.gameObject.transform.SetParent(this._operation.Avatar.transform, false);
				}
				AssetBundles.AssetBundleManager.UnloadAssetBundle(this._assetBundleName, false);
				return this.WaitForSceneMerge(b, 3);
			}
			else if (this._operation.Mode == AssetBundleKind.AssetBundleAnthologyReward)
			{
				if (this._request == null || this._request.IsReady())
				{
					AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + this._assetBundleName);
					b.loadState = StoreInitState.Failed;
					b.pendingFolderIndex--;
					return false;
				}
				b.loadTracker.AddCyclesTimerZero(1);
				AppUtilities.IgnoreMessageA("Loaded asset bundle:" + this._assetBundleName);
				// This mode looks up and merges nothing; the bundle name is recorded in
				// persistentBundleNames and the run ends in this step.
				b.persistentBundleNames.Add(this._assetBundleName);
				b.pendingFolderIndex--;
			}
			else if (this._operation.Mode == AssetBundleKind.AssetBundleStorySplash)
			{
				if (this._request == null || this._request.IsReady())
				{
					AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + this._assetBundleName);
					b.loadState = StoreInitState.Failed;
					b.pendingFolderIndex--;
					return false;
				}
				b.loadTracker.AddCyclesTimerZero(1);
				AppUtilities.IgnoreMessageA("Loaded asset bundle:" + this._assetBundleName);
				StorySplashManager component = Object.FindObjectOfType<StorySplashManager>();
				component.gameObject.SetActive(false);
				if (this._operation.IsLocked)
				{
					component.DontDestroyOnLoad();
				}
				// Story splash and avatar managers are appended to lists, so several bundles of
				// these modes can each add one.
				b.storySplashManagers.Add(component);
				if (null != this._operation.Avatar)
				{
					component.gameObject.transform.SetParent(this._operation.Avatar.transform, false);
				}
				AssetBundles.AssetBundleManager.UnloadAssetBundle(this._assetBundleName, false);
				return this.WaitForSceneMerge(b, 4);
			}
			else if (this._operation.Mode == AssetBundleKind.AssetBundleAnthologyAvatar)
			{
				if (this._request == null || this._request.IsReady())
				{
					AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + this._assetBundleName);
					b.loadState = StoreInitState.Failed;
					b.pendingFolderIndex--;
					return false;
				}
				b.loadTracker.AddCyclesTimerZero(1);
				AppUtilities.IgnoreMessageA("Loaded asset bundle:" + this._assetBundleName);
				SceneAvatarManager component2 = Object.FindObjectOfType<SceneAvatarManager>();
				component2.gameObject.SetActive(false);
				if (this._operation.IsLocked)
				{
					component2.DontDestroyOnLoad();
				}
				b.sceneAvatarManagers.Add(component2);
				if (null != this._operation.Avatar)
				{
					component2.gameObject.transform.SetParent(this._operation.Avatar.transform, false);
				}
				AssetBundles.AssetBundleManager.UnloadAssetBundle(this._assetBundleName, false);
				return this.WaitForSceneMerge(b, 5);
			}
			else
			{
				// Any other Mode is logged and ends the run without setting loadState.
				AppUtilities.DiscardNoticeJ("Critical error, type not implemented in ProcessAssetBundleLoadLevelAsyncRequest():" + this._operation.Mode.ToString());
				b.pendingFolderIndex--;
			}
			return false;
		}

		/// <summary>
		/// Called on the step a mode branch finishes and again on each later step while state is 2
		/// to 5. Until the scene reports loaded it yields null, which waits one frame, and stores
		/// waitState; once loaded it merges, lowers the counter and returns false so the routine
		/// ends.
		/// </summary>
		private bool WaitForSceneMerge(AssetsManager b, int waitState)
		{
			if (!SceneManagerUtils.Instance.SceneLoaded(this._sceneName))
			{
				this.current = null;
				this.state = waitState;
				return true;
			}
			// MergeScenes moves the loaded scene's root objects into the active scene and unloads
			// the source scene, so the hidden manager now lives in the active scene.
			SceneManager.MergeScenes(SceneManager.GetSceneByName(this._sceneName), SceneManager.GetActiveScene());
			b.pendingFolderIndex--;
			return false;
		}

		object IEnumerator<object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}

		object IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}
	}

	/// <summary>
	/// Starts like LoadLevelCoroutine but merges no scene: it handles only the StoryAssetPack mode
	/// and ends on the same step the request finishes.
	/// </summary>
	private sealed class PreloadCoroutine : IEnumerator<object>, IEnumerator, IDisposable
	{
		private int state;

		private object current;

		public AssetsManager Manager;

		public AssetBundles.SceneLoadOperation _request;

		public AvatarState _operation;

		public string _assetBundleName;

		[System.Diagnostics.DebuggerHidden]
		public PreloadCoroutine(int a)
		{
			// The initial state; LoadAssetBundleCoroutine passes 0.
			this.state = a;
		}

		[System.Diagnostics.DebuggerHidden]
		void IDisposable.Dispose()
		{
		}

		bool IEnumerator.MoveNext()
		{
			AssetsManager b = this.Manager;
			switch (this.state)
			{
			case 0:
				this.state = -1;
				b.pendingFolderIndex++;
				AppUtilities.IgnoreMessageA("assetBundleLoadOperationActiveCoroutines:" + b.pendingFolderIndex.ToString());
				// Yields the running request so this enumerator resumes only when it completes.
				if (this._request != null)
				{
					this.current = b.StartCoroutine((IEnumerator)this._request);
					this.state = 1;
					return true;
				}
				break;
			case 1:
				this.state = -1;
				break;
			default:
				return false;
			}
			if (this._operation.Mode == AssetBundleKind.AssetBundleStoryAssetPack)
			{
				// A null request, or one whose IsReady() returns true, counts as failure; unlike
				// the scene routine, both outcomes fall through to the single return below.
				if (this._request == null || this._request.IsReady())
				{
					AppUtilities.DiscardNoticeJ("Critical error, could not load asset bundle:" + this._assetBundleName);
					b.loadState = StoreInitState.Failed;
					b.pendingFolderIndex--;
				}
				else
				{
					// Passes 4 here where each scene mode passes 1.
					b.loadTracker.AddCyclesTimerZero(4);
					AppUtilities.IgnoreMessageA("Loaded asset bundle:" + this._assetBundleName);
					b.pendingFolderIndex--;
				}
			}
			else
			{
				// Unhandled modes are logged and end the run with loadState unchanged.
				AppUtilities.DiscardNoticeJ("Critical error, type not implemented in ProcessAssetBundlePreloadOperationRequest():" + this._operation.Mode.ToString());
				b.pendingFolderIndex--;
			}
			return false;
		}

		object IEnumerator<object>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}

		object IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.current;
			}
		}
	}

	private sealed partial class LoadAssetBundleEnumerator : IEnumerator<object>, IEnumerator, IDisposable
	{
		/// <summary>
		/// Starts at the value given to the constructor; DownloadAssetBundleRoutine passes 0.
		/// </summary>
		private int state;

		private object current;

		public AssetsManager Manager;

		/// <summary>
		/// Holds an AssetLoader, where the other two routines hold a SceneLoadOperation.
		/// </summary>
		public AssetBundles.AssetLoader _request;

		public AvatarState _operation;

		public string _assetBundleName;

		[System.Diagnostics.DebuggerHidden]
		public LoadAssetBundleEnumerator(int a)
		{
			this.state = a;
		}

		[System.Diagnostics.DebuggerHidden]
		void IDisposable.Dispose()
		{
		}
	}
	/// <summary>
	/// Nothing runs until the returned enumerator is stepped, for example by StartCoroutine.
	/// </summary>
	IEnumerator DownloadAssetBundleRoutine(AvatarState operation, AssetBundles.AssetLoader request, string assetBundleName)
	{
		LoadAssetBundleEnumerator routine = new LoadAssetBundleEnumerator(0);
		routine.Manager = this;
		routine._operation = operation;
		routine._request = request;
		routine._assetBundleName = assetBundleName;
		return routine;
	}

	/// <summary>
	/// sceneName must match the scene the bundle loads, since the merge polls for and looks up that
	/// exact name.
	/// </summary>
	IEnumerator LoadSceneBundleRoutine(AvatarState operation, AssetBundles.SceneLoadOperation request, string assetBundleName, string sceneName)
	{
		LoadLevelCoroutine routine = new LoadLevelCoroutine(0);
		routine.Manager = this;
		routine._operation = operation;
		routine._request = request;
		routine._assetBundleName = assetBundleName;
		routine._sceneName = sceneName;
		return routine;
	}

	/// <summary>
	/// Builds a PreloadCoroutine for a SceneLoadOperation; unlike LoadSceneBundleRoutine it takes
	/// no scene name because nothing is merged.
	/// </summary>
	IEnumerator LoadAssetBundleCoroutine(AvatarState operation, AssetBundles.SceneLoadOperation request, string assetBundleName)
	{
		PreloadCoroutine routine = new PreloadCoroutine(0);
		routine.Manager = this;
		routine._operation = operation;
		routine._request = request;
		routine._assetBundleName = assetBundleName;
		return routine;
	}

	/// <summary>
	/// Sets only Owner and start state 0; the steps run belong to DownloadSuccessEnumerator.
	/// </summary>
	IEnumerator DownloadSuccessRoutine()
	{
		DownloadSuccessEnumerator routine = new DownloadSuccessEnumerator(0);
		routine.Owner = this;
		return routine;
	}

	/// <summary>
	/// Sets only Owner and start state 0; the steps run belong to DownloadFailureEnumerator.
	/// </summary>
	IEnumerator DownloadFailureRoutine()
	{
		DownloadFailureEnumerator routine = new DownloadFailureEnumerator(0);
		routine.Owner = this;
		return routine;
	}
}
