/*
 * Tears down, reloads and unloads the manager's asset bundle state, and reports busy status and
 * load outcomes through dispatched events. Start keeps the object across scenes and runs
 * ManifestInitRoutine, which clears loaded bundle content and initialises the common manifest.
 * CleanupCoroutine drains the download queue, waits for AssetBundleManager to go idle and then
 * starts either the success or the failure routine. UnloadAssetsOfKind releases the cached assets
 * or views of one bundle kind, and DownloadEventRoutine2 moves loadState to Progress and then to
 * Success or Failed. The routines share loadState, isDirty, downloader and the download queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using AssetBundles;

public partial class AssetsManager : MonoBehaviour
{
	public bool IsBusy()
	{
		// Any one of three busy sources is enough: this manager's load state in Progress,
		// AssetBundleManager still working, or the downloader marked Busy.
		return loadState == StoreInitState.Progress || AssetBundleManager.IsBusy() || downloader == ProcessingStatus.Busy;
	}

	public ResourceProducer GetLoadingProgressSnapshot()
	{
		return loadTracker;
	}

	void OnDestroy()
	{
		// The static instance is cleared only when it points to this object, so destroying a
		// second copy leaves the live one registered.
		if (cachedInstance == this)
		{
			cachedInstance = null;
		}
	}

	void ResetState()
	{
		// Only the downloader status goes back to Idle; loadState is left for the caller to set.
		downloader = ProcessingStatus.Idle;
	}

	IEnumerator Start()
	{
		// The manager survives scene loads before the first manifest initialisation begins,
		// because Unity runs an IEnumerator Start as a coroutine.
		DontDestroyOnLoad(gameObject);
		yield return StartCoroutine(ManifestInitRoutine());
	}

	IEnumerator CleanupCoroutine()
	{
		// Scene activation stays off while the queue is drained, so no scene activates against a
		// half-downloaded set of bundles.
		SceneLoadOperation.DisableActivation();
		yield return StartCoroutine(ProcessDownloadQueueRoutine());

		// Polls once per frame until no folder is pending and AssetBundleManager reports idle, so
		// the cleanup below never runs under active downloads.
		while (pendingFolderIndex > 0 || AssetBundleManager.IsBusy())
		{
			yield return null;
		}

		if (loadState == StoreInitState.Failed)
		{
			// Story bundles named in the queue are unloaded only after a failed load, and before
			// the queue itself is cleaned.
			UnloadStoryBundles();
		}
		AssetBundleManager.CleanFailedAssetBundleCache();
		pendingFolderIndex = 0;
		CleanupDownloadQueue();

		// On success the success event goes out. Otherwise pending requests are dropped and the
		// failure event goes out.
		if (loadState == StoreInitState.Success)
		{
			StartCoroutine(DownloadSuccessRoutine());
		}
		else
		{
			// The analytics event goes out only on the first failure that sees isDirty set and
			// isStarted clear; isLoadingInProgress is then set, which blocks a repeat while it
			// stays true.
			if (isDirty && !isStarted)
			{
				if (!isLoadingInProgress)
				{
					FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.issueRepCdn.ToString(), DiagnosticEvent.cdnForceOne.ToString(), "", false, false);
				}
				isLoadingInProgress = true;
			}
			AssetBundleManager.CleanPendingRequests();
			StartCoroutine(DownloadFailureRoutine());
		}
	}

	void UnloadStoryBundles()
	{
		for (int i = 0; i < downloadQueue.Count; i++)
		{
			if (downloadQueue[i].Mode == AssetBundleKind.AssetBundleStoryAssetPack)
			{
				// Passes -1 as the last slot, so the name is built from the kind, the queue
				// entry's Index and its Revision alone.
				var dependencyAssetManifestData = AssetBundleNameFormatter.BuildBundleNameWithSlots(AssetBundleKind.AssetBundleStoryAssetPack,
																						downloadQueue[i].Index,
																						downloadQueue[i].Revision,
																						-1);
				AssetBundleManager.UnloadAssetBundle(dependencyAssetManifestData, downloadQueue[i].IsActive);
			}
		}
	}

	public void SetMaxNumberOfParallelDownloads(int numberOfParallelDownloads)
	{
		// The value is stored in retryCount as given, with no range check.
		retryCount = numberOfParallelDownloads;
	}

	void RegisterAnthologyAsset(AssetAnthology assetAnthology)
	{
		// A null anthology, or one whose minRevision the app does not support, is ignored without
		// error.
		if (null == assetAnthology)
		{
			return;
		}

		if (AppManager.Instance.UnsupportedRevision(assetAnthology.minRevision))
		{
			return;
		}

		// Entries are de-duplicated by header.index, and null entries already in the list are
		// skipped during the comparison.
		for (int i = 0; i < anthologyAssets.Count; i++)
		{
			if (null != anthologyAssets[i] && anthologyAssets[i].header.index == assetAnthology.header.index)
			{
				return;
			}
		}
		anthologyAssets.Add(assetAnthology);
	}

	public void ForceStopAllOperations()
	{
		// Only scene activation is switched back on; downloads and coroutines already running keep
		// going.
		SceneLoadOperation.EnableActivation();
	}

	public static void RemoveBundleByName(string bundleName)
	{
		AssetBundleManager.CancelAllDownloadTasks(bundleName);
	}

	public void UnloadAssetsOfKind(AssetBundleKind prefabMask, int index = -1)
	{
		int i;

		// In each list branch a negative index discards every entry and then clears the list. A
		// non-negative index discards and removes only the first entry whose index matches, then
		// breaks out. For example, with indices [3, 5, 5] and index 5, only the entry at position
		// 1 is removed.
		if (prefabMask == AssetBundleKind.AssetBundleAnthologyPreview)
		{
			// The full-size preview list and the mini preview list are handled one after the other
			// with the same index rule.
			for (i = 0; i < anthologyPreview2Assets.Count; i++)
			{
				if (index < 0 || (index >= 0 && anthologyPreview2Assets[i].index == index))
				{
					AppUtilities.DiscardNoticeA(prefabMask.ToString() + "OnPurchasingViewLeave" + anthologyPreview2Assets[i].index.ToString());
					if (index >= 0)
					{
						anthologyPreview2Assets.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				anthologyPreview2Assets.Clear();
			}

			for (i = 0; i < anthologyPreview2AssetsMini.Count; i++)
			{
				if (index < 0 || (index >= 0 && anthologyPreview2AssetsMini[i].index == index))
				{
					AppUtilities.DiscardNoticeA("areyousure" + prefabMask.ToString() + "iai" + anthologyPreview2AssetsMini[i].index.ToString());
					if (index >= 0)
					{
						anthologyPreview2AssetsMini.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				anthologyPreview2AssetsMini.Clear();
			}
		}
		else if (prefabMask == AssetBundleKind.AssetBundleIconPack)
		{
			for (i = 0; i < iconsPackAssets.Count; i++)
			{
				if (index < 0 || (index >= 0 && iconsPackAssets[i].index == index))
				{
					AppUtilities.DiscardNoticeI("abpv" + prefabMask.ToString() + "episode" + iconsPackAssets[i].index.ToString());
					if (index >= 0)
					{
						iconsPackAssets.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				iconsPackAssets.Clear();
			}
		}
		else if (prefabMask == AssetBundleKind.AssetBundleProfilePack)
		{
			for (i = 0; i < profilePackAssets.Count; i++)
			{
				if (index < 0 || (index >= 0 && profilePackAssets[i].index == index))
				{
					AppUtilities.DiscardNoticeA("abld" + prefabMask.ToString() + "" + profilePackAssets[i].index.ToString());
					if (index >= 0)
					{
						profilePackAssets.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				profilePackAssets.Clear();
			}
		}
		else if (prefabMask == AssetBundleKind.AssetBundleLiveEvents)
		{
			for (i = 0; i < liveEventContentAssets.Count; i++)
			{
				if (index < 0 || (index >= 0 && liveEventContentAssets[i].index == index))
				{
					AppUtilities.DiscardNoticeI("abs" + prefabMask.ToString() + "Loaded asset bundle:" + liveEventContentAssets[i].index.ToString());
					if (index >= 0)
					{
						liveEventContentAssets.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				liveEventContentAssets.Clear();
			}
		}
		else if (prefabMask == AssetBundleKind.AssetBundleCollectables)
		{
			for (i = 0; i < collectableCardAssets.Count; i++)
			{
				if (index < 0 || (index >= 0 && collectableCardAssets[i].index == index))
				{
					AppUtilities.DiscardNoticeA("importanttitle" + prefabMask.ToString() + "" + collectableCardAssets[i].index.ToString());
					if (index >= 0)
					{
						collectableCardAssets.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				collectableCardAssets.Clear();
			}
		}
		else if (prefabMask == AssetBundleKind.AssetBundleLobby)
		{
			// Single-asset kinds need no index: each one releases its asset by setting the field
			// to null.
			AppUtilities.IgnoreMessageA(" " + prefabMask.ToString());
			lobbyDataAsset = null;
		}
		else if (prefabMask == AssetBundleKind.AssetBundleMigrationV1)
		{
			AppUtilities.DiscardNoticeA("specialcurrencyoptionna" + prefabMask.ToString());
			profileDataAsset3 = null;
		}
		else if (prefabMask == AssetBundleKind.OnCardLabelDestroyed)
		{
			AppUtilities.DiscardNoticeC("$SETPOV" + prefabMask.ToString());
			profileDataAsset4 = null;
		}
		else if (prefabMask == AssetBundleKind.AssetBundleRecoverAccount)
		{
			AppUtilities.DiscardNoticeA("$CHAPTSTART" + prefabMask.ToString());
			profileDataAsset2 = null;
		}
		else if (prefabMask == AssetBundleKind.AssetBundleMigration)
		{
			AppUtilities.DiscardNoticeI(", " + prefabMask.ToString());
			profileDataAsset = null;
		}
		else if (prefabMask == AssetBundleKind.AssetBundleMigrationData)
		{
			AppUtilities.DiscardNoticeC("ok" + prefabMask.ToString());
			profileDataLocalizedAsset = null;
		}
		else if (prefabMask == AssetBundleKind.Migration)
		{
			AppUtilities.IgnoreMessageA("copyuidbtn" + prefabMask.ToString());
			// This branch and the launch-sequence branch both clear the story header and anthology
			// lists, and differ only in which headers pack field they null.
			storyHeaderAssets.Clear();
			anthologyAssets.Clear();
			headersPackAsset = null;
		}
		else if (prefabMask == AssetBundleKind.AssetBundleStartOrLaunchSequence)
		{
			AppUtilities.IgnoreMessageA(" (" + prefabMask.ToString());
			storyHeaderAssets.Clear();
			anthologyAssets.Clear();
			headersPackAsset2 = null;
		}
		else if (prefabMask == AssetBundleKind.AssetBundlePurchasingView)
		{
			for (i = 0; i < avatarPackAssets.Count; i++)
			{
				// Avatar packs and avatar extension packs match on header.index, while the other
				// lists match on index.
				if (index < 0 || (index >= 0 && avatarPackAssets[i].header.index == index))
				{
					AppUtilities.DiscardNoticeG("stat" + prefabMask.ToString() + "OnGenericPopupManagerHide" + avatarPackAssets[i].header.index.ToString());
					if (index >= 0)
					{
						avatarPackAssets.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				avatarPackAssets.Clear();
			}
		}
		else if (prefabMask == AssetBundleKind.AssetBundleAlwaysLoaded)
		{
			for (i = 0; i < keepAlivePackAssets.Count; i++)
			{
				if (index < 0 || (index >= 0 && keepAlivePackAssets[i].index == index))
				{
					AppUtilities.DiscardNoticeI("<" + prefabMask.ToString() + "errortitle" + keepAlivePackAssets[i].index.ToString());
					if (index >= 0)
					{
						keepAlivePackAssets.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				keepAlivePackAssets.Clear();
			}
		}
		else if (prefabMask == AssetBundleKind.AssetBundleAvatarExtension)
		{
			for (i = 0; i < avatarExtensionPackAssets.Count; i++)
			{
				if (index < 0 || (index >= 0 && avatarExtensionPackAssets[i].header.index == index))
				{
					AppUtilities.DiscardNoticeI("OnFriendsSearchCardClick" + prefabMask.ToString() + "" + avatarExtensionPackAssets[i].header.index.ToString());
					if (index >= 0)
					{
						avatarExtensionPackAssets.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				avatarExtensionPackAssets.Clear();
			}
		}
		else if (prefabMask == AssetBundleKind._deprecated1)
		{
			AppUtilities.IgnoreMessageA("restartseason" + prefabMask.ToString());
			textPackAsset = null;
		}
		else if (prefabMask == AssetBundleKind.AssetBundleStory)
		{
			// The view is unparented before Destroy, as in the other view branches.
			if (null != purchasingViewManager)
			{
				purchasingViewManager.SetParent(null);
				Destroy(purchasingViewManager.gameObject);
				AppUtilities.DiscardNoticeG("epos" + prefabMask.ToString());
				purchasingViewManager = null;
			}
		}
		else if (prefabMask == AssetBundleKind.MiniVersion)
		{
			if (null != cutsceneViewManager)
			{
				cutsceneViewManager.SetParent(null);
				Destroy(cutsceneViewManager.gameObject);
				AppUtilities.DiscardNoticeA("<" + prefabMask.ToString());
				cutsceneViewManager = null;
			}
		}
		else if (prefabMask == AssetBundleKind.AssetBundleAvatarPack)
		{
			// This loop does not compare index with the entries. Every non-null view is unparented
			// and destroyed, and with index at 0 or above the first non-null entry is removed and
			// the loop stops. Null entries are skipped and stay in the list unless the list is
			// cleared.
			for (i = 0; i < storySplashManagers.Count; i++)
			{
				if (null != storySplashManagers[i])
				{
					storySplashManagers[i].SetParent(null);
					Destroy(storySplashManagers[i].gameObject);
					AppUtilities.DiscardNoticeF("comingsoontitle" + prefabMask.ToString() + "OnAccountSave" + i.ToString());
					if (index >= 0)
					{
						storySplashManagers.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				storySplashManagers.Clear();
			}
		}
		else if (prefabMask == AssetBundleKind.MiniVersionSceneData)
		{
			// Uses the same rule as the splash views: the first non-null entry is destroyed when
			// index is 0 or above, and all entries are destroyed and the list cleared when it is
			// negative.
			for (i = 0; i < sceneAvatarManagers.Count; i++)
			{
				if (null != sceneAvatarManagers[i])
				{
					sceneAvatarManagers[i].SetParent(null);
					Destroy(sceneAvatarManagers[i].gameObject);
					AppUtilities.DiscardNoticeC("inu" + prefabMask.ToString() + "" + i.ToString());
					if (index >= 0)
					{
						sceneAvatarManagers.RemoveAt(i);
						break;
					}
				}
			}
			if (index < 0)
			{
				sceneAvatarManagers.Clear();
			}
		}
		// The loaded bundle count is logged after every call, including calls for a kind that
		// matches no branch.
		AssetBundleManager.LogLoadedAssetBundlesCount();
	}

	public void SetCacheDirty()
	{
		// Sets only a flag; the caches are cleared on the next ManifestInitRoutine run that finds
		// isDirty false.
		resetRequested = true;
	}

	public void RegisterStoryAssets(SceneStoryManager storyManager)
	{
		// The same manager is never added twice; entries are compared with the == operator.
		for (int i = 0; i < storyAssets.Count; i++)
		{
			//story manager is in the list
			if (storyAssets[i] == storyManager)
			{
				return;
			}
		}
		storyAssets.Add(storyManager);
	}

	public int ApplyPendingResult()
	{
		if (!lastOperationReported && !previousOperationName.Equals(currentOperationName) && currentAssetName.Length > 0)
		{
			if (loadState == StoreInitState.Idle || loadState == StoreInitState.Success)
			{
				failureCount += 0;
			}
		}

		// After this call the current operation counts as the previous one and as reported, so the
		// condition above stays false until currentOperationName changes.
		previousOperationName = currentOperationName;
		lastOperationReported = true;

		AppUtilities.DiscardNoticeC("ok" + failureCount.ToString());

		return failureCount;
	}

	public void ActivatePendingRequests2()
	{
		AssetBundleManager.ActivatePendingRequests();
	}

	IEnumerator ManifestInitRoutine()
	{
		// The teardown runs only when the last manifest initialisation ended ready, or on the
		// first run, which leaves isDirty false.
		if (!isDirty)
		{
			SceneLoadOperation.DisableActivation();
			assetBundleManagerIsReset = true;
			// Releases content for AssetBundleKind values 0 through 34 one by one, then the
			// persistent bundles, then every bundle AssetBundleManager still tracks.
			for (int i = 0; i < 35; i++)
			{
				DestroyAssetBundleAssets((AssetBundleKind)i, -1);
			}
			UnloadPersistentAssetBundles();
			AssetBundleManager.UnloadAllAssetBundles();

			if (resetRequested)
			{
				// Passing true to Unity's unload also destroys the objects already loaded from
				// those bundles, before the on-disk cache is cleared.
				AssetBundle.UnloadAllAssetBundles(true);
				CommonUserInterface.Instance.ShowGenericPopupNoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
																	   LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cleancachebody"),
																	   ViewId.popupTools, 0f, 28);
				yield return new WaitForSeconds(1f);

				Caching.ClearCache();
				yield return new WaitForSeconds(1f);

				CommonUserInterface.Instance.HideGenericPopupNoButtons();
				resetRequested = false;
				CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("restartrequiredtitle"),
																		 LocalizedTextProvider.Default.GetDecodedTextByKeySelected("restartrequiredbody"),
																		 LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"),
																		 new UnityAction(ExitApplication),
																		 new UnityAction(ExitApplication),
																		 ViewId.popupEnergyHint, 0f);
				CommonUserInterface.Instance.HideConnectingAnimation();
				// Waits a very long time, so nothing after this point runs before the user picks
				// one of the restart popup's actions, both of which call ExitApplication.
				yield return new WaitForSeconds(31536000f);
			}
		}

		AssetBundleManager.LogLoadedAssetBundlesCount();
		isDownloading = true;

		// With no asset name there is nothing to point the manager at, so the flags are reset and
		// the routine ends without initialising.
		if (currentAssetName.Length == 0)
		{
			isDirty = false;
			isDownloading = false;
			yield break;
		}

		AssetBundleManager.SetSourceAssetBundleURL(currentAssetName, AppUtilities.ListStringsFromJsonC(assetManifest));

		// A scene load still marked as running counts as a timeout: it is logged, the flag is
		// reset, a retry is logged with the active count, and a hint popup appears unless another
		// popup is already shown.
		if (SceneLoadOperation.IsLoading)
		{
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.issueRepCdn.ToString(), DiagnosticEvent.cdnCmnTimeout.ToString(), "", false, false);
			SceneLoadOperation.IsLoading = false;
			FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.issueRepCdn.ToString(), DiagnosticEvent.cdnCmnTimeoutRetry.ToString(), SceneLoadOperation.ActiveCount.ToString(), false, false);
			if (!CommonUserInterface.Instance.AnyGenericPopupIsActive())
			{
				CommonUserInterface.Instance.ShowGenericPopupNoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
																	   LocalizedTextProvider.Default.GetDecodedTextByKeySelected("commonbundlehint"),
																	   ViewId.popupTools, 0f, 28);
			}
		}

		// Initialize may return null, and then there is no coroutine to wait for.
		IEnumerator request = AssetBundleManager.Initialize(AnthologyId.Common.ToString(), 0);
		if (request != null)
		{
			yield return StartCoroutine(request);
		}

		ManifestOperation operation = AssetBundleManager.GetAssetBundleLoadManifestOperation();
		// isDirty records whether the common manifest was left not ready; a later run then skips
		// the teardown above, and CleanupCoroutine may log its analytics event.
		if (operation == null || operation.IsReady())
		{
			isDirty = false;
		}
		else
		{
			isDirty = true;
		}
		AssetBundleManager.ResetAssetBundleLoadManifestOperation();
		isDownloading = false;
		// Hides the hint popup shown for a timed-out scene load.
		CommonUserInterface.Instance.HideGenericPopupNoButtons();
	}

	IEnumerator DownloadEventRoutine2(string _onFailedEvent, string _onSuccessEvent)
	{
		SceneLoadOperation.DisableActivation();
		loadState = StoreInitState.Progress;

		// If the manifest for assetFolder is already initialised, the routine waits one frame and
		// then reports success without loading anything.
		if (AssetBundleManager.ManifestInitialized((int)assetFolder))
		{
			yield return new WaitForEndOfFrame();

			loadState = StoreInitState.Success;
			ResetState();
			EventDispatcher.Instance.Dispatch(_onSuccessEvent, 0f);
		}
		else
		{
			IEnumerator request = AssetBundleManager.Initialize(assetFolder.ToString(), (int)assetFolder);
			if (request != null)
			{
				yield return StartCoroutine(request);
			}

			ManifestOperation operation = AssetBundleManager.GetAssetBundleLoadManifestOperation();
			bool succeeded = false;
			if (operation == null || operation.IsReady())
			{
				succeeded = false;
			}
			else
			{
				succeeded = true;
			}
			// The shared manifest operation is reset right after it has been read, so the next
			// initialisation starts from a clean state.
			AssetBundleManager.ResetAssetBundleLoadManifestOperation();
			yield return new WaitForEndOfFrame();

			AssetBundleManager.CleanFailedAssetBundleCache();
			if (!succeeded)
			{
				// In both outcomes loadState is set before ResetState and before the event is
				// dispatched, so handlers already see the final state and an idle downloader.
				loadState = StoreInitState.Failed;
				ResetState();
				EventDispatcher.Instance.Dispatch(_onFailedEvent, 0f);
			}
			else
			{
				loadState = StoreInitState.Success;
				ResetState();
				EventDispatcher.Instance.Dispatch(_onSuccessEvent, 0f);
			}
		}
		AssetBundleManager.LogLoadedAssetBundlesCount();
	}
}
