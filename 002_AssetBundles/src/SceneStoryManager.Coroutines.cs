/*
 * Coroutines for the timed steps of a story scene: each shows the connecting overlay through
 * CommonUserInterface, waits a fixed time with WaitForSeconds, then hands off to another method of
 * this partial class. The reward, avatar-screen and on-demand coroutines queue asset bundles on
 * AssetsManager, set a loading-rate preset, zero pendingFadeTime and call
 * DownloadQueuedAssetBundles, so the flow goes on in the success or failure callback passed there.
 * Other coroutines wait a few frames before refreshing audio, releasing avatar assets or opening
 * settings and popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

using Firebase.Analytics;

using TMPro;
using DG.Tweening;

public partial class SceneStoryManager : MonoBehaviour
{
	#region Instance Methods

#pragma warning disable CS0618
	/// <summary>
	/// Any blur effect shown here stays on; after one second only the overlay is hidden before the
	/// rate-episode popup opens. Blur is applied only when post-processing is enabled and
	/// imageEffects is assigned.
	/// </summary>
	private IEnumerator BlurConnectingCoroutine()
	{
		RunSafeStoryAction();
		CommonUserInterface.Instance.ShowConnectingAnimation(96);
		
		if (IsPostProcessingEnabled() &&
			null != imageEffects)
		{
			imageEffects.ShowAllEffectsWithTag("blur");
		}
		
		yield return new WaitForSeconds(1.00f);
		
		CommonUserInterface.Instance.HideConnectingAnimation();
		ShowRateEpisodePopup();
	}

	/// <summary>
	/// Leaves the saving-hint overlay showing; this coroutine never hides it and only calls
	/// ResetAudioAndSync after one second.
	/// </summary>
	public IEnumerator SavingHintCoroutine()
    {
		CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintsaving"), 96);
		
		yield return new WaitForSeconds(1.00f);
		
		ResetAudioAndSync();
	}

	public IEnumerator RestartChapterCoroutine()
    {
		CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintsaving"), 96);
		// The flag is set before any wait, so it already holds when the transition scene loads.
		SceneTransitionToLobbyManager.isRestartingChapter = true;
		
		yield return new WaitForSeconds(1.00f);
		
		CommonUserInterface.Instance.HideConnectingAnimation();
		
		// Short pause between hiding the overlay and loading the scene.
		yield return new WaitForSeconds(0.3f);
		
		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneTransitionToLobby");
	}
	
	public IEnumerator RewardScreenCoroutine()
	{
		// A positive lastRating shows the thank-you hint; otherwise the saving hint is shown.
		if (StarRatingSelector.lastRating > 0)
		{
			CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ratethankyou"), 96);
		}
		else
		{
			CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintsaving"), 96);	
		}
		
		yield return new WaitForSeconds(1.50f);
		
		// Runs before any new entry is queued for the reward bundle.
		AssetsManager.Instance.CleanupDownloadQueue();
		
		// Priority, lowest to highest: the header table, then the chapter's
		// customRewardSceneIndex, then lastSelectedIndex. Each later source applies only when it
		// is zero or more, and -1 remains if none applies.
		int rewardSceneIndex = -1;
		if (null != anthology.header.rewardSceneIndices &&
			0 < anthology.header.rewardSceneIndices.Count)
		{
			int storyIndex = -1;
			// Finds the position of the current chapter index in availableStories. With
			// availableStories [4, 7, 9] and index 7, storyIndex is 1, so rewardSceneIndices [2,
			// 5] gives 5. With index 9, storyIndex 2 is past the count of 2 and the value stays
			// -1.
			for (int i = 0; i < anthology.header.availableStories.Count; i++)
			{
				if (anthology.header.availableStories[i] == chapterKey.State.Index)
				{
					storyIndex = i;
					break;
				}
			}
			
			if (0 <= storyIndex &&
				storyIndex < anthology.header.rewardSceneIndices.Count &&
				0 <= anthology.header.rewardSceneIndices[storyIndex])
			{
				rewardSceneIndex = anthology.header.rewardSceneIndices[storyIndex];
			}
		}
		
		// Indexing chapterAssetPacks with enabledChapterNumber can throw. The exception is logged
		// and the index chosen from the header table is kept.
		try
		{
			if (null != storyHeader &&
				0 <= storyHeader.chapterAssetPacks[enabledChapterNumber].customRewardSceneIndex)
			{
				rewardSceneIndex = storyHeader.chapterAssetPacks[enabledChapterNumber].customRewardSceneIndex;
			}
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}

		if (0 <= lastSelectedIndex)
		{
			rewardSceneIndex = lastSelectedIndex;
		}

		AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAnthologyReward,
														   anthology.header.GetResolvedAssetsIndex(),
														   rewardSceneIndex,
														   DownloadProceedMode.finishDownloadAndProceed,
														   false,
														   false,
														   false,
														   null,
														   -1,
														   false,
														   "",
														   false,
														   false);


		AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Fast);
		pendingFadeTime = 0;
		// The reward flow continues in onRewardScreenAssetsDownloadSuccess or
		// onRewardScreenAssetsDownloadFailed.
		AssetsManager.Instance.DownloadQueuedAssetBundles(onRewardScreenAssetsDownloadSuccess, onRewardScreenAssetsDownloadFailed, false);
	}

	public IEnumerator DelayedRefreshCoroutine()
    {
		yield return new WaitForSeconds(0.25f);
		
		yield return new WaitForEndOfFrame();
		
		ResetAudioAndSync();
    }

	public IEnumerator FacebookWaitEnumerator()
    {
		// Waits three end-of-frames before checking whether avatar assets can be released.
		yield return new WaitForEndOfFrame();
		
		yield return new WaitForEndOfFrame();
		
		yield return new WaitForEndOfFrame();
		
		// The anthology avatar bundle's assets are destroyed only when an avatar scene manager
		// exists at 0 and the pack at ComputeNextIndexE does not set preloadAvatarScene.
		if (null != AssetsManager.Instance.GetSceneAvatarManager(0) &&
			!storyHeader.chapterAssetPacks[Account.Current.GetActiveStory2().State.ComputeNextIndexE()].preloadAvatarScene)
		{
			AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyAvatar);
		}
    }

	public IEnumerator AvatarScreenDownloadCoroutine()
	{
		if (null != storyInterfaceHeaderManager)
		{
			storyInterfaceHeaderManager.Hide();
		}
		
		// Clears the progress batch size before queuing.
		AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear(0);
		
		// The progress overlay is skipped when the session's last step is an avatar setup action.
		if (gameSession.GetLastStep().AsAvatarSetupAction() == null)
		{
			CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(96);
		}
		
		yield return new WaitForSeconds(0.20F);
		
		// Pack entries are queued with startDownloadAndProceed. The anthology avatar bundle queued
		// last uses finishDownloadAndProceed, the mode the single-entry coroutines also use.
		for (int i = 0; i < anthology.header.avatarScreenAvatarPacks.Count; i++)
		{
			AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAvatarPack,
															   anthology.header.avatarScreenAvatarPacks[i],
															   -1,
															   DownloadProceedMode.startDownloadAndProceed,
															   false,
															   false,
															   false,
															   null,
															   -1,
															   false,
															   "",
															   false,
															   false);
		}

		// Entries of the active story's AppKeys are passed as avatar pack indices. GetActiveStory2
		// is called again on each pass.
		for (int i = 0; i < Account.Current.GetActiveStory2().Data.AppKeys.Count; i++)
		{
			AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAvatarPack,
															   Account.Current.GetActiveStory2().Data.AppKeys[i],
															   -1,
															   DownloadProceedMode.startDownloadAndProceed,
															   false,
															   false,
															   false,
															   null,
															   -1,
															   false,
															   "",
															   false,
															   false);
		}

		for (int i = 0; i < anthology.header.avatarScreenAvatarExtensionPacks.Count; i++)
		{
			AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAvatarExtensionPack,
															   anthology.header.avatarScreenAvatarExtensionPacks[i],
															   -1,
															   DownloadProceedMode.startDownloadAndProceed,
															   false,
															   false,
															   false,
															   null,
															   -1,
															   false,
															   "",
															   false,
															   false);
		}

		AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAnthologyAvatar, 
														   anthology.header.GetResolvedAssetsIndex(),
														   -1,
														   DownloadProceedMode.finishDownloadAndProceed,
														   false,
														   false,
														   false,
														   null,
														   -1,
														   false,
														   "",
														   false,
														   false);

		AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Fast);
		pendingFadeTime = 0;
		AssetsManager.Instance.DownloadQueuedAssetBundles(onAvatarScreenAssetsDownloadSuccess, onAvatarScreenAssetsDownloadFailed, false);
	}

	public IEnumerator AvatarScreenReadyCoroutine()
    {
		yield return new WaitForSeconds(0.25f);
		
		yield return new WaitForEndOfFrame();
		
		// Passes 0 here, where the download coroutines pass 96, then continues with the
		// avatar-screen setup.
		CommonUserInterface.Instance.ShowConnectingAnimation(0);
		OnGetCdnDataForAvatarScreenSuccess();
    }

	public IEnumerator OnDemandDownloadCoroutine()
    {
		AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear(0);
		CommonUserInterface.Instance.ShowConnectingAnimationWithProgress(96);
		
		yield return new WaitForSeconds(0.20F);
		
		// A single activation entry with indices 0 and 0. It uses the Normal rate preset, while
		// the other download coroutines use Fast.
		AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPackActivate,
														   0,
														   0,
														   DownloadProceedMode.finishDownloadAndProceed,
														   false,
														   false,
														   false,
														   null,
														   -1,
														   false,
														   "",
														   false,
														   false);

		AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast(SpeedLevel.Normal);
		pendingFadeTime = 0;
		AssetsManager.Instance.DownloadQueuedAssetBundles(onOnDemandResourcesDownloadSuccess, onOnDemandResourcesDownloadFailed, false);
	}

	public IEnumerator OnDemandPreparationCoroutine()
    {
		yield return new WaitForSeconds(0.25f);
		
		yield return new WaitForEndOfFrame();
		
		CommonUserInterface.Instance.ShowConnectingAnimation(0);
		// Same wait and overlay pattern as AvatarScreenReadyCoroutine, leading into the on-demand
		// setup.
		OnGetCdnDataBeforeOnDemandSuccess();
    }

	private IEnumerator FacebookInitCoroutine()
	{
		CommonUserInterface.Instance.ShowConnectingAnimation(96);
		yield return new WaitForSeconds(0.50f);
		
		FacebookManager.Instance.InitializeFacebookManager();
		// Polls up to six times. Once the manager reports initialized, continue skips the
		// remaining waits, so the loop adds at most 3 s after the first 0.5 s. For example, if it
		// becomes ready at the third check, the loop waits 1 s.
		for (int i = 0; i < 6; i++)
		{
			if (FacebookManager.Instance.IsFacebookManagerInitialized())
			{
				continue;
			}
			yield return new WaitForSeconds(0.50f);
		}
		
		CommonUserInterface.Instance.HideConnectingAnimation();
		
		// Settings open whether or not initialization finished within the polling window.
		CommonUserInterface.Instance.ShowSettings(false, anthology.header.enablePostEffects, true);
		
		// Audio is paused only when PauseActiveVideoLayers returns true.
		if (PauseActiveVideoLayers())
		{
			PauseAudio();
		}
	}

	private IEnumerator StoryFlowIterator()
	{
		yield return new WaitForSeconds(1.00f);
		
		// Both button callbacks are ClaimAchievementReward, so either choice claims the reward.
		CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
																			  LocalizedTextProvider.Default.GetDecodedTextByKeySelected("achievtutorial"),
																			  LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"),
																			  ClaimAchievementReward,
																			  ClaimAchievementReward,
																			  ViewId.popupTools,
																			  0.00f
																		     );
	}

	/// <summary>
	/// Only delays; callers yield on it to wait the given number of seconds.
	/// </summary>
	private IEnumerator TimedWaitCoroutine(float _resumeInSeconds)
	{
		yield return new WaitForSeconds(_resumeInSeconds);
	}
	#endregion
}
