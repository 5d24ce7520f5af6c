/*
 * Drives the loading splash shown before a story chapter: it plays splash music and rotating tips,
 * may offer a sponsored ad, then prepares the save data and queues every asset bundle the next
 * chapter needs. Show starts StartDownloadAfterAdCheck, which either shows the ad popup or calls
 * HandleCdnSuccess; that initializes the bundle folder, whose success event runs
 * HandleAssetBundleFolderInitializeSuccess to queue and start the downloads. Outcomes arrive as
 * EventDispatcher events, registered in OnEnable and removed in OnDisable, so listeners exist only
 * while the GameObject is active. Failures retry automatically up to a threshold, then offer
 * retry, clean cache or cancel, while Update polls progress and times long downloads with the
 * static loadingTime.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StorySplashManager : MonoBehaviour
{
	#region CONSTANTS
	/// <summary>
	/// Event names used with EventDispatcher and AssetsManager; the handlers for the ad, folder,
	/// download and CDN events are bound in OnEnable. This one is raised after the sponsored ad
	/// finishes, fails or is skipped, and restarts the download flow with isAdBranch set.
	/// </summary>
	public const string onStorySplashManagerAdsProviderAdSuccess = "OnStorySplashManagerAdsProviderAdSuccess";

	/// <summary>
	/// Triggered when a download fails.
	/// </summary>
	public const string onStorySplashManagerAssetsDownloadFailed = "OnStorySplashManagerAssetsDownloadFailed";

	/// <summary>
	/// Triggered when assets are downloaded.
	/// </summary>
	public const string onStorySplashManagerAssetsDownloadSuccess = "OnStorySplashManagerAssetsDownloadSuccess";

	/// <summary>
	/// Assets folder ready.
	/// </summary>
	public const string onStorySplashManagerAssetBundleFolderInitializeSuccess = "OnStorySplashManagerAssetBundleFolderInitializeSuccess";

	/// <summary>
	/// Dispatched by HandleHideFadeComplete once the splash has faded and been deactivated.
	/// </summary>
	public const string onStorySplashManagerHide = "OsnStorySplashManagerHide";

	/// <summary>
	/// Dispatched instead of the plain hide event when the user picked the clean-cache option.
	/// </summary>
	public const string onStorySplashManagerHideAndCleanCache = "OnStorySplashManagerHideAndCleanCache";

	/// <summary>
	/// Listened for in OnEnable; HandleCdnSuccess is also called directly by
	/// StartDownloadAfterAdCheck.
	/// </summary>
	const string onStorySplashManagerCdnSuccess = "OnStorySplashManagerCdnSuccess";
	const string onStorySplashManagerCdnFailed = "OnStorySplashManagerCdnFailed";
	#endregion

	#region VARIABLES
	/// <summary>
	/// Static, so it holds across instances; when true the sponsored-ad popup in
	/// StartDownloadAfterAdCheck is never offered.
	/// </summary>
	public static bool skipIntrusiveAd = false;

	/// <summary>
	/// When true, which is the default, tips are neither gathered in Show nor displayed in Update,
	/// and the tips object stays inactive.
	/// </summary>
	public bool forceHideTips = true;

	public AssetStorySplashHeader header;
	
	public TextMeshProUGUI seasonEpisodeText;
	public TextMeshProUGUI progressText;
	public TextMeshProUGUI tipsText;

	public Slider sliderLoading;

	/// <summary>
	/// Cached in Awake from the active slot, along with Anthology; most of the flow dereferences
	/// both without further checks.
	/// </summary>
	AssetStoryHeader CurrentStory = null;
	/// <summary>
	/// Set just before each start of StartDownloadAfterAdCheck; the coroutine exits at once if it
	/// is false and clears it before its first wait.
	/// </summary>
	bool pendingStart = false;
	AssetAnthology Anthology = null;
	List<string> loadingTips = new List<string>();
	LineSelector tipSelector = new LineSelector();
	/// <summary>
	/// Counts failures since the last success, the last popup or the last Show; compared against
	/// GameConfig2.SecondaryTierCount.
	/// </summary>
	int downloadFailCount = 0;
	/// <summary>
	/// Seconds spent waiting while AssetsManager is busy and no popup is shown; static, so all
	/// instances share it. Update shows a long-download notice once it reaches
	/// GameConfig2.SecondsPerMinute.
	/// </summary>
	public static float loadingTime = 0;
	/// <summary>
	/// Incremented once per Show call; nothing in this class reads it.
	/// </summary>
	public static int scriptHitCounter = 0;
	ViewId sourceView = ViewId.screenLobby;
	/// <summary>
	/// Filled from the chapter's on-demand hint strings, four comma-separated fields each, in
	/// HandleAssetBundleFolderInitializeSuccess.
	/// </summary>
	List<RecordParser2> onDemandHints = new List<RecordParser2>();
	/// <summary>
	/// Pairs parsed from the chapter's excluded-resource hints; IsExcludedResource matches
	/// special-key bundles against them.
	/// </summary>
	List<RangeStringParser> excludedHints = new List<RangeStringParser>();
	#endregion

	#region CORE
	/// <summary>
	/// Handler for the CDN-failed event: clears any no-button popup and the connecting animation,
	/// then offers retry, which restarts through OnStorySplashManagerAssetsDownloadRetry, or
	/// cancel, with the account email appended to the message.
	/// </summary>
	private void HandleCdnFailed()
	{
		loadingTime = 0;
		CommonUserInterface.Instance.HideGenericPopupNoButtons();
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopupTwoOverride( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error") + " (" + Account.Current.Email + ")", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnStorySplashManagerAssetsDownloadRetry, OnStorySplashManagerAssetsDownloadCancel, ViewId.popupCdnDownloadFailed);
	}
	#endregion

	#region BEHAVIOR
	/// <summary>
	/// Entry point that opens the splash. It resets the video-layer names, swaps the user profile,
	/// halves the parallel download limit, resets the progress snapshot to the 0..1 range, starts
	/// music and tips, fades the screen, activates the GameObject and finally starts the download
	/// coroutine with isAdBranch false.
	/// </summary>
	public void Show( ViewId fromView)
	{
		StoryEnvironmentLayerManager.lastVideoLayerName = StoryEnvironmentLayerManager.lastVideoLayerAssetBundleName = "";
		Account.Current.SwapOutUserProfile();

		// Half of the configured parallel-download value is used while the splash is loading.
		AssetsManager.Instance.SetMaxNumberOfParallelDownloads( GameBalanceConfig.Instance.GetMnpdValue() / 2);
		AssetsManager.Instance.GetLoadingProgressSnapshot().SetValueRange( 0, 1.0f);
		ApplicationFocusManager.Deactivate();

		AssetsManager.Instance.GetLoadingProgressSnapshot().ApplyRatePresetFast( SpeedLevel.Slow);
		// Each Show starts with a fresh failure count, so failures from an earlier opening don't
		// count toward the popup.
		downloadFailCount = 0;

		if ( null != Anthology)
		{
			SceneLobbyManager2.currentlyPlayingAnthology = Anthology.header.index;
		}

		if ( null != Anthology && Anthology.header.enableSplashScreenAudio)
		{
			// Music fallback chain: PlayMusic returning false moves on to the track named after
			// the preferred anthology's AssetIndex, then to the generic splash track. Hide and
			// HideAndCleanCache kill all three names, whichever one played.
			if ( false == AudioManager.Instance.PlayMusic( "mussplash", true))
			{
				if ( false == AudioManager.Instance.PlayMusic( "mussplash" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), true))
				{
					AudioManager.Instance.PlayMusic( "splash", true);
				}
			}
		}

		if ( null != tipsText)
		{
			// Tips start hidden; Update shows the object only once the selector yields a line.
			tipsText.gameObject.SetActive( false);

			if ( null != tipsText.GetComponent<AnimationCanvasGroupAlpha>())
			{
				// Sets the fade component to wait 3 and then animate over 1, in whatever units
				// that component uses.
				tipsText.GetComponent<AnimationCanvasGroupAlpha>().delayAtStart = 3;
				tipsText.GetComponent<AnimationCanvasGroupAlpha>().animationTime = 1;
			}

			if ( false == forceHideTips)
			{
				if ( null != CurrentStory && null != Anthology)
				{
					// Looks up keys "story{index}hint{n}" for n from 0 to 19 in the anthology's
					// loadinghints table. An entry that is null, contains "not_found" or has 32
					// characters or fewer is skipped while n is 0 to 2, but from n = 3 on it ends
					// the scan. Example: hints 0 and 2 present, 1 and 3 missing, so 0 and 2 are
					// kept and the loop stops at 3.
					for ( int _i = 0; _i < 20; _i++)
					{
						string _tipValue = AssetQueries.GetString( "story" + CurrentStory.index.ToString() + "hint" + _i.ToString(), "loadinghints" + Anthology.header.index.ToString(), LanguageManager.SharedInstance.GetSelectedLanguage());

						if ( null != _tipValue && false == _tipValue.Contains( "not_found") && _tipValue.Length > 32)
						{
							loadingTips.Add( _tipValue);
						}
						else if ( _i > 2)
						{
							break;
						}
					}
				}

				if ( loadingTips.Count > 0)
				{
					// A story whose both slots are unset gets its tips in incremental order; any
					// other state gets them shuffled randomly.
					if ( Account.Current.GetActiveStory2().State.AreBothSlotsUnset() == true)
					{
						tipSelector.BuildLines3( loadingTips, ShuffleMode.incremental, 12.0f, 175);
					}
					else
					{
						tipSelector.BuildLines3( loadingTips, ShuffleMode.random, 12.0f, 175);
					}
				}
				else
				{
					tipsText.gameObject.SetActive( false);
				}
			}
		}

		AssetsManager.Instance.GetLoadingProgressSnapshot().SetBatchSizeClear( 0);

		// Hide and HideAndCleanCache call FadeIn on this same fader before the splash is
		// deactivated.
		CommonUserInterface.Instance.GetFader().FadeOut();

		// Remembered for the download-failed popup.
		sourceView = fromView;

		// Activation must come before StartCoroutine, because Unity won't start a coroutine on an
		// inactive GameObject; it also runs OnEnable, which registers the event listeners the
		// download flow depends on.
		gameObject.SetActive( true);

		// The flag must be set before the coroutine starts, or StartDownloadAfterAdCheck exits
		// immediately.
		pendingStart = true;
		scriptHitCounter++;
		StartCoroutine( StartDownloadAfterAdCheck( false));
	}

	/// <summary>
	/// Copies the active slot to ActiveShareSlot, caches that slot's story and its anthology,
	/// resets the progress widgets and writes the season and episode label.
	/// </summary>
	private void Awake()
	{
		Account.Current.ActiveShareSlot = Account.Current.ActiveSlot;
		CurrentStory = AssetQueries.GetStoryHeader( Account.Current.ActiveSlot);
		progressText.SetText( "0%", true);
		sliderLoading.value = 0;
		sliderLoading.gameObject.SetActive( false);

		if ( null != CurrentStory)
		{
			Anthology = AssetQueries.GetAnthologyByStorySafe( CurrentStory.index);

			int _seasonForDisplay = 0;

			// The season number is the story's 1-based position in the anthology's
			// availableStories. Example: list [7, 12, 15] and story index 12 give season 2; a
			// story not in the list shows season 0.
			for ( int _i = 0; _i < Anthology.header.availableStories.Count; _i++)
			{
				if ( Anthology.header.availableStories[_i] == CurrentStory.index)
				{
					_seasonForDisplay = _i + 1;
					break;
				}
			}

			Account.Current.GetStorySave2( CurrentStory.index, -1).State.ComputeNextIndexE();

			// The episode shown is the next chapter index plus one, so a next index of 0 displays
			// episode 1 and the label reads the localized season word, " 2 - ", then the localized
			// episode word and " 1".
			seasonEpisodeText.SetText( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("season") + " " + _seasonForDisplay.ToString() + " - " + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("episode") + " " + (Account.Current.GetStorySave2( CurrentStory.index, -1).State.ComputeNextIndexE() + 1).ToString());
		}
		else
		{
			// Without a story header CurrentStory stays null and Anthology is not loaded.
			AppUtilities.DiscardNoticeJ("Critical error. Missing story header!");
		}
	}

	/// <summary>
	/// Automatic retry used below the failure threshold: waits 0.25 seconds and then for the end of
	/// a frame before restarting through OnStorySplashManagerAssetsDownloadRetry.
	/// </summary>
	IEnumerator RetryDownloadAfterDelay()
	{
		yield return new WaitForSeconds( 0.25f);
		yield return new WaitForEndOfFrame();

		OnStorySplashManagerAssetsDownloadRetry();
	}

	/// <summary>
	/// Gate between Show, an ad or a retry and the actual download. After a 0.1 second wait it may
	/// count a loyalty step, then either shows the sponsored-ad popup and stops, or calls
	/// HandleCdnSuccess to begin folder initialization. isAdBranch is true on every restart after
	/// an ad or a retry.
	/// </summary>
	IEnumerator StartDownloadAfterAdCheck( bool isAdBranch)
	{
		if ( false == pendingStart)
		{
			yield break;
		}

		pendingStart = false;

		yield return new WaitForSeconds( 0.1f);

		// Points are counted only on the first pass from Show and only when the active story's
		// slots don't differ; restarts after an ad or a retry never add points.
		if ( false == isAdBranch && false == Account.Current.GetActiveStory2().State.SlotsDiffer())
		{
			Account.Current.LoyaltyPoints++;
			Account.Current.ChapterScore++;
		}

		// The ad popup needs all of these: SyncVersion 0, loyalty points and chapter score at or
		// above their configured thresholds, IsIapDisabled true, a non-rewarded ad ready, and
		// skipIntrusiveAd false. Example: thresholds 3 and 2 with points 3 and score 2 show the
		// popup; points 2 let the download proceed.
		if ( 0 == Account.Current.SyncVersion && Account.Current.LoyaltyPoints >= GameBalanceConfig.Instance.GetSaiValue() && Account.Current.ChapterScore >= GameBalanceConfig.Instance.GetSaeValue() && DeviceTierUtility.IsIapDisabled() == true && AdsManager.Instance.IsReadyNonRewarded() == true && false == skipIntrusiveAd)
		{
			loadingTime = 0;
			CommonUserInterface.Instance.HideGenericPopupNoButtons();
			// Both buttons map to OnReadyToWatchSponsoredAd, so dismissing the popup also leads to
			// the ad; the download then resumes only through the ad-success event.
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("sponsortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("sponsorbody1"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnReadyToWatchSponsoredAd, OnReadyToWatchSponsoredAd, ViewId.popupSponsoredAdNotification);
			yield break;
		}

		// No ad needed, so folder initialization starts straight away.
		HandleCdnSuccess();
	}

	/// <summary>
	/// Runs on the folder-initialized event. It first reconciles the active story's save data with
	/// prequels and sets a starting checkpoint, then queues the bundles the next chapter needs
	/// (avatars, keep-alive, story asset packs, music, video, SFX, special keys, the checkpoint
	/// bundle and the story bundle) and starts the queue with the download success and failed
	/// events. The checkpoint must be set before the on-demand selection and the checkpoint bundle
	/// read it.
	/// </summary>
	private void HandleAssetBundleFolderInitializeSuccess()
	{	
		CommonUserInterface.Instance.ShowConnectingAnimationWithProgress();
		CommonUserInterface.Instance.ShowConnectingAnimationShadow();
		
		// The profile is reset only when the slots don't differ.
		if ( false == Account.Current.GetActiveStory2().State.SlotsDiffer())
		{
			Account.Current.GetActiveStory2().Data.ResetProfile();
		}		
		
		// Story-level prequel sync: a fresh story, with both slots unset, that has a prequel and
		// syncWithPrequel starts from a copy of the prequel's save data.
		if ( Account.Current.GetActiveStory2().State.AreBothSlotsUnset() == true && CurrentStory.prequelIndex >= 0 && CurrentStory.syncWithPrequel == true)
		{
			Account.Current.GetActiveStory2().Data.CopyFrom( Account.Current.GetStorySave2( CurrentStory.prequelIndex, -1).Data);
		}
		
		try
		{
			// Anthology-level prequel sync for fresh stories. With a completed-story requirement
			// the copy happens only when that required story's next chapter index is out of its
			// chapter range; without one it always happens. Any exception is logged and swallowed,
			// so queuing continues.
			if ( Anthology.header.syncWithPrequel == true && Anthology.header.prequelIndex >= 0 && Account.Current.GetActiveStory2().State.AreBothSlotsUnset() == true)
			{
				if ( Anthology.header.completedStoryIndexRequirement >= 0)
				{
					AssetStoryHeader _requiredHeader = AssetQueries.GetStoryHeader( Anthology.header.completedStoryIndexRequirement);
					
					if ( null != _requiredHeader && _requiredHeader.IsChapterOutOfRange( Account.Current.GetStorySave2( _requiredHeader.index, -1).State.ComputeNextIndexE()) == true)
					{
						Account.Current.GetOrAddStory( Anthology.header.index).CopyFrom( Account.Current.GetOrAddStory( Anthology.header.prequelIndex));
					}
				}
				else
				{
					Account.Current.GetOrAddStory( Anthology.header.index).CopyFrom( Account.Current.GetOrAddStory( Anthology.header.prequelIndex));
				}
			}
		}
		catch ( Exception _testException)
		{
			AppUtilities.LogExceptionWithPrefix( _testException);
		}
		
		// A negative checkpoint means none has been set yet; it becomes the tail revision of the
		// next chapter.
		if ( Account.Current.GetActiveStory2().State.Checkpoint < 0)
		{
			Account.Current.GetActiveStory2().State.Checkpoint = CurrentStory.GetChapterTailRevision( Account.Current.GetActiveStory2().State.ComputeNextIndexE());
		}

		// Index of the chapter about to play; every chapterAssetPacks lookup below uses it.
		int _i = Account.Current.GetActiveStory2().State.ComputeNextIndexE();

		// When the chapter's asset pack is disabled for the current quality setting, its on-demand
		// checkpoints are rebuilt from the hint strings, and the excluded-resource pairs are
		// collected.
		if ( DisplayQualityManager.IsAssetPackDisabled( CurrentStory.chapterAssetPacks[_i]) == true)
		{
			CurrentStory.chapterAssetPacks[_i].ClearOnDemandCheckpoints();

			if ( null != CurrentStory.chapterAssetPacks[_i].onDemandResourcesHints)
			{
				for ( int _h = 0; _h < CurrentStory.chapterAssetPacks[_i].onDemandResourcesHints.Count; _h++)
				{
					RecordParser2 _tempHint = new RecordParser2();
					
					if ( true == _tempHint.ParseFourFieldsByComma( CurrentStory.chapterAssetPacks[_i].onDemandResourcesHints[_h]))
					{
						onDemandHints.Add( _tempHint);
					}
				}
				
				for ( int _h = 0; _h < onDemandHints.Count; _h++)
				{
					// The last argument marks hints whose third field equals the current story
					// index.
					CurrentStory.chapterAssetPacks[_i].AddOnDemandCheckpoint( onDemandHints[_h].FirstValue, onDemandHints[_h].SecondValue, onDemandHints[_h].ThirdValue, onDemandHints[_h].FourthValue, onDemandHints[_h].ThirdValue == CurrentStory.index);
				}
			}
			
			if ( null != CurrentStory.chapterAssetPacks[_i].excludedResourcesHints)
			{
				for ( int _h = 0; _h < CurrentStory.chapterAssetPacks[_i].excludedResourcesHints.Count; _h++)
				{
					RangeStringParser _tempHint = new RangeStringParser();
					
					if ( true == _tempHint.TryParseCommaPair( CurrentStory.chapterAssetPacks[_i].excludedResourcesHints[_h]))
					{
						excludedHints.Add( _tempHint);
					}
				}
			}
		}

		// Avatar packs: the anthology defaults, every accessory key currently in use (others are
		// skipped), all hidden keys, and then the chapter's own avatar and extension packs.
		for(int _j = 0; _j < Anthology.header.defaultAvatarPacks.Count; ++_j)
		{
			AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleAvatarPack, Anthology.header.defaultAvatarPacks[_j], -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "" );
		}

		for(int _j = 0; _j < Account.Current.GetActiveStory2().Data.AppKeys.Count; ++_j)
		{
			if ( true == Account.Current.GetActiveStory2().Data.IsAccessoryInUse( Account.Current.GetActiveStory2().Data.AppKeys[_j]))
			{
				AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleAvatarPack, Account.Current.GetActiveStory2().Data.AppKeys[_j], -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "" );

				AppUtilities.IgnoreMessageA( "Avatar pack has been LOADED:" + Account.Current.GetActiveStory2().Data.AppKeys[_j].ToString());
			}
			else
			{
				AppUtilities.DiscardNoticeB("Avatar pack has been SKIPPED:" + Account.Current.GetActiveStory2().Data.AppKeys[_j].ToString());
			}
		}

		for( int _j = 0; _j < Account.Current.GetActiveStory2().Data.AppKeyHidden.Count; ++_j)
		{
			AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleAvatarPack, Account.Current.GetActiveStory2().Data.AppKeyHidden[_j], -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "" );

			AppUtilities.IgnoreMessageA("Avatar pack (hidden or exposed) has been LOADED:" + Account.Current.GetActiveStory2().Data.AppKeyHidden[_j].ToString());
		}

		if ( _i < CurrentStory.chapterAssetPacks.Count)
		{
			for ( int _j = 0; _j < CurrentStory.chapterAssetPacks[_i].avatarPacks.Count; _j++)
			{
				AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleAvatarPack, CurrentStory.chapterAssetPacks[_i].avatarPacks[_j], -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "" );
			}

			for ( int _j = 0; _j < CurrentStory.chapterAssetPacks[_i].avatarExtensionPacks.Count; _j++)
			{
				AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleAvatarExtensionPack, CurrentStory.chapterAssetPacks[_i].avatarExtensionPacks[_j], -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "" );
			}
		}

		// Avatar-scene preload; the anthology avatar bundle is queued with
		// finishDownloadAndProceed, unlike the avatar packs before it.
		if ( CurrentStory.chapterAssetPacks[_i].preloadAvatarScene == true)
		{
			for ( int _j = 0; _j < Anthology.header.avatarScreenAvatarPacks.Count; _j++)
			{
				AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleAvatarPack, Anthology.header.avatarScreenAvatarPacks[_j], -1, DownloadProceedMode.startDownloadAndProceed, false, false, false, null, -1, false, "" );
			}

			AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleAnthologyAvatar, Anthology.header.GetResolvedAssetsIndex(), -1, DownloadProceedMode.finishDownloadAndProceed, false, false, true, null, -1, false, "" );
		}

		if ( _i < CurrentStory.chapterAssetPacks.Count)
		{
			// The last boolean skips keep-alive loading when
			// skipLoadKeepAliveBundlesForDefaultCompression holds on the default display key, or
			// skipLoadKeepAliveBundlesForLowEndDevices holds on a low-end device; && binds tighter
			// than ||, so either pair alone is enough. The same expression recurs in the calls
			// below.
			AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleKeepAlivePack, Anthology.header.GetResolvedAssetsIndex(), -1, DownloadProceedMode.startDownloadAndProceed, true, false, false, null, -1, CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForDefaultCompression == true && DisplayQualityManager.IsDefaultKey() == true || CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForLowEndDevices == true && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd, "" );

			for ( int _c = 0; _c < CurrentStory.chapterAssetPacks[_i].assetPacks.Count; ++_c)
			{
				// Packs with a negative index are not queued.
				if ( CurrentStory.chapterAssetPacks[_i].assetPacks[_c].index >= 0)
				{
					bool _downloadFromOnDemandResources = false;

					// On-demand selection: checkpoints are scanned from last to first, and the
					// first whose minInkRevision is at or below the current checkpoint decides. It
					// queues the pack with that checkpointIndex when the index is negative or
					// equals OrderCount, and otherwise skips the pack. Example: minInkRevision
					// values 0, 40, 80 and checkpoint 55, so 80 fails and 40 decides. If none
					// qualifies, the pack falls through to the normal queue.
					if ( DisplayQualityManager.IsAssetPackDisabled( CurrentStory.chapterAssetPacks[_i]) == true && null != CurrentStory.chapterAssetPacks[_i].assetPacks[_c].onDemandResourcesCheckpoints && CurrentStory.chapterAssetPacks[_i].assetPacks[_c].onDemandResourcesCheckpoints.Count > 0)
					{
						for ( int _r = CurrentStory.chapterAssetPacks[_i].assetPacks[_c].onDemandResourcesCheckpoints.Count - 1; _r >= 0; _r--)
						{
							if ( Account.Current.GetActiveStory2().State.Checkpoint >= CurrentStory.chapterAssetPacks[_i].assetPacks[_c].onDemandResourcesCheckpoints[_r].minInkRevision)
							{
								_downloadFromOnDemandResources = true;

								if ( CurrentStory.chapterAssetPacks[_i].assetPacks[_c].onDemandResourcesCheckpoints[_r].checkpointIndex < 0 || CurrentStory.chapterAssetPacks[_i].assetPacks[_c].onDemandResourcesCheckpoints[_r].checkpointIndex == Account.Current.GetActiveStory2().State.OrderCount)
								{
									// A storyIndexOptional of 0 or more loads the pack from that
									// story; otherwise it comes from the current story.
									if ( CurrentStory.chapterAssetPacks[_i].assetPacks[_c].storyIndexOptional >= 0)
									{
										AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].storyIndexOptional, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].index, DownloadProceedMode.startDownloadAndProceed, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].keepAlive, true, false, null, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].onDemandResourcesCheckpoints[_r].checkpointIndex, CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForDefaultCompression == true && DisplayQualityManager.IsDefaultKey() == true || CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForLowEndDevices == true && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd, "");
									}
									else
									{
										AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.index, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].index, DownloadProceedMode.startDownloadAndProceed, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].keepAlive, true, false, null, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].onDemandResourcesCheckpoints[_r].checkpointIndex, CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForDefaultCompression == true && DisplayQualityManager.IsDefaultKey() == true || CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForLowEndDevices == true && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd, "");
									}

									AppUtilities.IgnoreMessageA( "Asset pack has been LOADED according to on demand resources data:" + CurrentStory.chapterAssetPacks[_i].assetPacks[_c].index.ToString());
								}
								else
								{
									AppUtilities.DiscardNoticeB("Asset pack has been SKIPPED according to on demand resources data:" + CurrentStory.chapterAssetPacks[_i].assetPacks[_c].index.ToString());
								}

								break;
							}
						}
					}
					
					// Plain queue with no checkpoint (-1), used when on-demand data is absent or
					// no checkpoint matched.
					if ( false == _downloadFromOnDemandResources)
					{
						if ( CurrentStory.chapterAssetPacks[_i].assetPacks[_c].storyIndexOptional >= 0)
						{
							AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].storyIndexOptional, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].index, DownloadProceedMode.startDownloadAndProceed, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].keepAlive, true, false, null, -1, CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForDefaultCompression == true && DisplayQualityManager.IsDefaultKey() == true || CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForLowEndDevices == true && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd, "" );
						}
						else
						{
							AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.index, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].index, DownloadProceedMode.startDownloadAndProceed, CurrentStory.chapterAssetPacks[_i].assetPacks[_c].keepAlive, true, false, null, -1, CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForDefaultCompression == true && DisplayQualityManager.IsDefaultKey() == true || CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForLowEndDevices == true && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd, "" );
						}
					}
				}
			}

			// Music packs are always queued with keepAlive true, whatever the pack itself says.
			for ( int _c = 0; _c < CurrentStory.chapterAssetPacks[_i].assetPacksMusic.Count; ++_c)
			{
				if ( CurrentStory.chapterAssetPacks[_i].assetPacksMusic[_c].index >= 0)
				{
					if ( CurrentStory.chapterAssetPacks[_i].assetPacksMusic[_c].storyIndexOptional >= 0)
					{
						AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.chapterAssetPacks[_i].assetPacksMusic[_c].storyIndexOptional, CurrentStory.chapterAssetPacks[_i].assetPacksMusic[_c].index, DownloadProceedMode.startDownloadAndProceed, true, true, false, null, -1, CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForDefaultCompression == true && DisplayQualityManager.IsDefaultKey() == true || CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForLowEndDevices == true && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd, "");
					}
					else
					{
						AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.index, CurrentStory.chapterAssetPacks[_i].assetPacksMusic[_c].index, DownloadProceedMode.startDownloadAndProceed, true, true, false, null, -1, CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForDefaultCompression == true && DisplayQualityManager.IsDefaultKey() == true || CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForLowEndDevices == true && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd, "" );
					}
				}
			}

			// Video packs load only where safe area is supported and IsFdvpSet is false, through
			// the NoSkip variant with the policy-block flag as its last argument.
			if ( true == DeviceTierUtility.IsSafeAreaSupported() && false == GameBalanceConfig.Instance.IsFdvpSet())
			{
				for ( int _c = 0; _c < CurrentStory.chapterAssetPacks[_i].assetPacksVideo.Count; ++_c)
				{
					if ( CurrentStory.chapterAssetPacks[_i].assetPacksVideo[_c].index >= 0)
					{
						if ( CurrentStory.chapterAssetPacks[_i].assetPacksVideo[_c].storyIndexOptional >= 0)
						{
							AssetsManager.Instance.QueueAssetBundleDownloadNoSkip( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.chapterAssetPacks[_i].assetPacksVideo[_c].storyIndexOptional, CurrentStory.chapterAssetPacks[_i].assetPacksVideo[_c].index, DownloadProceedMode.startDownloadAndProceed, true, true, false, null, -1, "", false, DeviceTierUtility.IsBlockedByPolicy());
						}
						else
						{
							AssetsManager.Instance.QueueAssetBundleDownloadNoSkip( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.index, CurrentStory.chapterAssetPacks[_i].assetPacksVideo[_c].index, DownloadProceedMode.startDownloadAndProceed, true, true, false, null, -1, "", false, DeviceTierUtility.IsBlockedByPolicy());
						}
					}
				}
			}

			// SFX is skipped when the chapter's flag for the device tier is set, always on low-end
			// devices, and when IsNearZeroFraction or IsFogCleared returns true.
			bool _loadSfx = true;
			
			if ( ( CurrentStory.chapterAssetPacks[_i].skipLoadSfxForLow && ( DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd)) || ( CurrentStory.chapterAssetPacks[_i].skipLoadSfxForMid && ( DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.midEnd)) || ( CurrentStory.chapterAssetPacks[_i].skipLoadSfxForHigh && ( DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.highEnd)))
			{
				_loadSfx = false;
			}

			if ( DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd)
			{
				_loadSfx = false;
			}
			
			if ( _loadSfx == true && false == Account.Current.IsNearZeroFraction() && false == Account.Current.IsFogCleared())
			{
				for (int _c = 0; _c < CurrentStory.chapterAssetPacks[_i].assetPacksSfx.Count; ++_c)
				{
					if ( CurrentStory.chapterAssetPacks[_i].assetPacksSfx[_c].index >= 0)
					{
						if ( CurrentStory.chapterAssetPacks[_i].assetPacksSfx[_c].storyIndexOptional >= 0)
						{
							AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.chapterAssetPacks[_i].assetPacksSfx[_c].storyIndexOptional, CurrentStory.chapterAssetPacks[_i].assetPacksSfx[_c].index, DownloadProceedMode.startDownloadAndProceed, true, true, false, null, -1, CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForDefaultCompression == true && DisplayQualityManager.IsDefaultKey() == true || CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForLowEndDevices == true && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd, "");
						}
						else
						{
							AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.index, CurrentStory.chapterAssetPacks[_i].assetPacksSfx[_c].index, DownloadProceedMode.startDownloadAndProceed, true, true, false, null, -1, CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForDefaultCompression == true && DisplayQualityManager.IsDefaultKey() == true || CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForLowEndDevices == true && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd, "" );
						}
					}
				}
			}
			else
			{
				AppUtilities.DiscardNoticeB( "SKIPPED loading of SFX bundles due to override or because SFX is off in settings.");
			}
		}

		// AppSpecialKeys, AppSpecialKeySecondary and AppSpecialKeyThird are parallel lists read by
		// the same index: pack index, story index (negative means the current story in
		// IsExcludedResource) and keepAlive flag (1 means true). Excluded pairs are left out.
		for ( int _c = 0; _c < Account.Current.GetActiveStory2().Data.AppSpecialKeys.Count; _c++)
		{
			if ( false == IsExcludedResource( Account.Current.GetActiveStory2().Data.AppSpecialKeys[_c], Account.Current.GetActiveStory2().Data.AppSpecialKeySecondary[_c]))
			{
				AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStoryAssetPack, Account.Current.GetActiveStory2().Data.AppSpecialKeySecondary[_c], Account.Current.GetActiveStory2().Data.AppSpecialKeys[_c], DownloadProceedMode.startDownloadAndProceed, Account.Current.GetActiveStory2().Data.AppSpecialKeyThird[_c] == 1, true, false, null, -1, CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForDefaultCompression == true && DisplayQualityManager.IsDefaultKey() == true || CurrentStory.chapterAssetPacks[_i].skipLoadKeepAliveBundlesForLowEndDevices == true && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd, "");
			}
		}

		// The bundle for the current checkpoint value, queued as a story asset pack of this story.
		AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStoryAssetPack, CurrentStory.index, Account.Current.GetActiveStory2().State.Checkpoint, DownloadProceedMode.startDownloadAndProceed, false, true, false, null, -1, false, "");

		// A negative assetsIndex means the story's own index names its bundle.
		if ( CurrentStory.assetsIndex < 0)
		{
			AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStory, CurrentStory.index, -1, DownloadProceedMode.finishDownloadAndProceed, false, true, false, null, -1, false, "");
		}
		else
		{
			AssetsManager.Instance.QueueAssetBundleDownload( AssetBundleKind.AssetBundleStory, CurrentStory.assetsIndex, -1, DownloadProceedMode.finishDownloadAndProceed, false, true, false, null, -1, false, "");
		}

		// The first-day analytics event is logged only for accounts under one day old with
		// IntroNumber 1.
		if ( Account.Current.GetDaysSinceStart() < 1)
		{
			if ( 1 == Account.Current.IntroNumber)
			{
				FirebaseAnalyticsManager.Instance.LogEvent( true, FeatureEvent.d1Ret.ToString(), DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.d1StoryCdnSt.ToString(), true, false);
			}
		}

		// Starts the queued downloads; the outcome comes back through the success or failed event.
		AssetsManager.Instance.DownloadQueuedAssetBundles( onStorySplashManagerAssetsDownloadSuccess, onStorySplashManagerAssetsDownloadFailed, false);

		FirebaseAnalyticsManager.Instance.LogEvent( false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldStart.ToString(), AnalyticsEvent.cdnSplToSty.ToString(), false, false);

		loadingTime = 0;
	}

	/// <summary>
	/// Fades out each possible splash track over 1.0, clears popups and runs FadeIn;
	/// HandleHideFadeComplete then deactivates the splash and dispatches the hide event.
	/// </summary>
	public void Hide()
	{
		AudioManager.Instance.KillMusic( "splash", 1.0f);
		AudioManager.Instance.KillMusic( "mussplash", 1.0f);
		AudioManager.Instance.KillMusic( "mussplash" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1.0f);

		loadingTime = 0;

		CommonUserInterface.Instance.HideGenericPopupNoButtons();
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.GetFader().FadeIn( HandleHideFadeComplete);
	}

	/// <summary>
	/// Same as Hide, except that the fade completion dispatches the clean-cache hide event.
	/// </summary>
	public void HideAndCleanCache()
	{
		AudioManager.Instance.KillMusic( "splash", 1.0f);
		AudioManager.Instance.KillMusic( "mussplash", 1.0f);
		AudioManager.Instance.KillMusic( "mussplash" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1.0f);

		loadingTime = 0;

		CommonUserInterface.Instance.HideGenericPopupNoButtons();
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.GetFader().FadeIn( HandleHideAndCleanCacheFadeComplete);
	}

	/// <summary>
	/// True when an excluded pair has StartValue equal to the pack index and EndValue equal to the
	/// story index, where a negative story index stands for the current story. Example: pair (5, 3)
	/// with current story 3 excludes (5, 3) and (5, -1) but not (5, 4). With no pairs it always
	/// returns false.
	/// </summary>
	private bool IsExcludedResource( int assetPackIndex, int storyIndex)
	{
		for ( int _i = 0; _i < excludedHints.Count; _i++)
		{
			if ( excludedHints[_i].StartValue == assetPackIndex)
			{
				if ( storyIndex == excludedHints[_i].EndValue || ( storyIndex < 0 && CurrentStory.index == excludedHints[_i].EndValue))
				{
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Restart after the sponsored ad; isAdBranch is true, so no points are added.
	/// </summary>
	public void OnStorySplashManagerAdsProviderAdSuccess()
	{
		pendingStart = true;
		StartCoroutine( StartDownloadAfterAdCheck( true));
	}

	/// <summary>
	/// The call inside resolves to Unity's static Object.DontDestroyOnLoad overload, which keeps
	/// this GameObject across scene loads.
	/// </summary>
	public void DontDestroyOnLoad()
	{
		DontDestroyOnLoad( gameObject);
	}

	/// <summary>
	/// Deactivation here runs OnDisable, which unregisters every listener before the event goes
	/// out.
	/// </summary>
	private void HandleHideAndCleanCacheFadeComplete()
	{
		loadingTime = 0;
		CommonUserInterface.Instance.HideGenericPopupNoButtons();
		gameObject.SetActive( false);
		EventDispatcher.Instance.Dispatch( onStorySplashManagerHideAndCleanCache, 0);
	}

	/// <summary>
	/// Restart used by the retry buttons and by RetryDownloadAfterDelay; like the ad path it skips
	/// the point counting.
	/// </summary>
	public void OnStorySplashManagerAssetsDownloadRetry()
	{
		pendingStart = true;
		StartCoroutine( StartDownloadAfterAdCheck( true));
	}

	/// <summary>
	/// worldPositionStays false keeps the local position, rotation and scale; a null parent moves
	/// the object to the scene root.
	/// </summary>
	public void SetParent( GameObject parent)
	{
		if ( null != parent)
		{
			gameObject.transform.SetParent( parent.transform, false);
		}
		else
		{
			gameObject.transform.SetParent( null, false);
		}
	}

	/// <summary>
	/// Registers seven handlers, paired one-to-one with the removals in OnDisable, so they live
	/// only while the splash is active.
	/// </summary>
	private void OnEnable()
	{
		EventDispatcher.Instance.RegisterListener( onStorySplashManagerAssetsDownloadFailed, HandleStorySplashAssetsDownloadFailed);
		EventDispatcher.Instance.RegisterListener( onStorySplashManagerAssetsDownloadSuccess, HandleStorySplashAssetsDownloadSuccess);
		EventDispatcher.Instance.RegisterListener( onStorySplashManagerAdsProviderAdSuccess, OnStorySplashManagerAdsProviderAdSuccess);
		EventDispatcher.Instance.RegisterListener( onStorySplashManagerAssetBundleFolderInitializeSuccess, HandleAssetBundleFolderInitializeSuccess);
		EventDispatcher.Instance.RegisterListener( onStorySplashManagerCdnSuccess, HandleCdnSuccess);
		EventDispatcher.Instance.RegisterListener( onStorySplashManagerCdnFailed, HandleCdnFailed);
		EventDispatcher.Instance.RegisterListener( "OnApplicationRestart", HandleApplicationRestart);
	}

	private void HandleHideFadeComplete()
	{
		loadingTime = 0;
		CommonUserInterface.Instance.HideGenericPopupNoButtons();
		gameObject.SetActive( false);
		EventDispatcher.Instance.Dispatch( onStorySplashManagerHide, 0);
	}

	/// <summary>
	/// Success only clears the popup, logs and resets counters; hiding the splash is left to other
	/// code.
	/// </summary>
	private void HandleStorySplashAssetsDownloadSuccess()
	{
		loadingTime = 0;
		CommonUserInterface.Instance.HideGenericPopupNoButtons();

		FirebaseAnalyticsManager.Instance.LogEvent( false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldCompl.ToString(), AnalyticsEvent.cdnSplToSty.ToString(), false, false);

		downloadFailCount = 0;
	}

	/// <summary>
	/// Each failure increments the counter. Below GameConfig2.SecondaryTierCount it retries
	/// automatically; at the threshold it resets the counter, hides the connecting animation, logs,
	/// and offers retry, clean cache or cancel. Example: threshold 3 gives two silent retries and
	/// the popup on the third failure.
	/// </summary>
	private void HandleStorySplashAssetsDownloadFailed()
	{
		loadingTime = 0;
		CommonUserInterface.Instance.HideGenericPopupNoButtons();
		downloadFailCount++;

		if ( downloadFailCount >= GameConfig2.SecondaryTierCount)
		{
			CommonUserInterface.Instance.HideConnectingAnimation();

			FirebaseAnalyticsManager.Instance.LogEvent( false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnSplToSty.ToString(), false, false);

			downloadFailCount = 0;

			if ( sourceView == ViewId.screenLobby)
			{
				CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cleancache"), OnStorySplashManagerAssetsDownloadRetry, OnStorySplashManagerAssetsDownloadCleanCache, OnStorySplashManagerAssetsDownloadCancel, ViewId.popupCdnDownloadFailed, 0, 28);
			}
			else
			{
				CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cleancache"), OnStorySplashManagerAssetsDownloadRetry, OnStorySplashManagerAssetsDownloadCleanCache, OnStorySplashManagerAssetsDownloadCancel, ViewId.popupCdnDownloadFailed, 0, 28);
			}
		}
		else
		{
			StartCoroutine( RetryDownloadAfterDelay());
		}
	}

	/// <summary>
	/// On application restart the splash is simply turned off, which also drops its listeners
	/// through OnDisable.
	/// </summary>
	private void HandleApplicationRestart()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		gameObject.SetActive( false);
	}

	/// <summary>
	/// The folder index is the anthology's resolved assets index plus one, cast to AnthologyId, so
	/// index 0 gives value 1. Success raises the folder-initialized event; failure reuses the
	/// download-failed event.
	/// </summary>
	private void HandleCdnSuccess()
	{
		AnthologyId _bundleIndex = (AnthologyId)(Anthology.header.GetResolvedAssetsIndex() + 1);
		AppUtilities.IgnoreMessageA("Initializing folderIndex " + _bundleIndex.ToString());
		AssetsManager.Instance.InitializeAssetBundleFolder( _bundleIndex, onStorySplashManagerAssetBundleFolderInitializeSuccess, onStorySplashManagerAssetsDownloadFailed);
	}

	public void OnStorySplashManagerAssetsDownloadCleanCache()
	{
		loadingTime = 0;
		CommonUserInterface.Instance.HideGenericPopupNoButtons();
		HideAndCleanCache();
	}

	/// <summary>
	/// Cancel sets the active slot to -1 before hiding.
	/// </summary>
	public void OnStorySplashManagerAssetsDownloadCancel()
	{
		Account.Current.ActiveSlot = -1;
		loadingTime = 0;
		CommonUserInterface.Instance.HideGenericPopupNoButtons();
		Hide();
	}

	// Update is called once per frame
	void Update()
	{
		// Tips are shown only while the selector has a line available.
		if ( false == forceHideTips && null != tipsText && null != tipSelector.SelectLine8())
		{
			tipsText.gameObject.SetActive( true);
			tipsText.SetText( tipSelector.TakeCurrentLine3(), true);
		}

		// Progress is not updated while the store state is Failed. Example: progress 0.374 shows
		// "37%" and sets the slider to Mathf.Lerp(0.1, 1, 0.374), about 0.437, so the bar never
		// sits below 0.1.
		if ( AssetsManager.Instance.GetOperationState() != StoreInitState.Failed)
		{
			float _progress = AssetsManager.Instance.GetLoadingProgressSnapshot().LerpValueB();
			progressText.SetText( ( _progress * 100.0f).ToString("0") + "%", true);
			CommonUserInterface.Instance.UpdateConnectionAnimationProgress( _progress);
			sliderLoading.value = Mathf.Lerp( 0.1f, 1.0f, _progress);
		}

		// The timer grows only while AssetsManager is busy and no popup is up, so time spent on a
		// popup doesn't count; once it reaches the threshold the notice is shown whenever no other
		// popup is active. An idle manager resets it.
		if ( AssetsManager.Instance.IsBusy() == true)
		{
			if ( loadingTime >= GameConfig2.SecondsPerMinute)
			{
				if ( false == CommonUserInterface.Instance.AnyGenericPopupIsActive())
				{
					CommonUserInterface.Instance.ShowGenericPopupNoButtons( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("longdownloadhint"), ViewId.popupTools, 0, 28);
				}
			}
			else
			{
				if ( false == CommonUserInterface.Instance.AnyGenericPopupIsActive())
				{
					loadingTime += Time.deltaTime;
				}
			}
		}
		else
		{
			loadingTime = 0;
		}
	}

	/// <summary>
	/// Stops timing and, only if the UI singleton reports itself initialized, clears the no-button
	/// popup before removing the listeners.
	/// </summary>
	private void OnDisable()
	{
		loadingTime = 0;
		if ( true == CommonUserInterface.IsInitialized())
		{
			CommonUserInterface.Instance.HideGenericPopupNoButtons();
		}
		EventDispatcher.Instance.UnregisterHandler( onStorySplashManagerAssetsDownloadFailed, HandleStorySplashAssetsDownloadFailed);
		EventDispatcher.Instance.UnregisterHandler( onStorySplashManagerAssetsDownloadSuccess, HandleStorySplashAssetsDownloadSuccess);
		EventDispatcher.Instance.UnregisterHandler( onStorySplashManagerAdsProviderAdSuccess, OnStorySplashManagerAdsProviderAdSuccess);
		EventDispatcher.Instance.UnregisterHandler( onStorySplashManagerAssetBundleFolderInitializeSuccess, HandleAssetBundleFolderInitializeSuccess);
		EventDispatcher.Instance.UnregisterHandler( onStorySplashManagerCdnSuccess, HandleCdnSuccess);
		EventDispatcher.Instance.UnregisterHandler( onStorySplashManagerCdnFailed, HandleCdnFailed);
		EventDispatcher.Instance.UnregisterHandler( "OnApplicationRestart", HandleApplicationRestart);
	}

	/// <summary>
	/// Saves progress, then shows the non-rewarded ad with the ad-success event as all three
	/// callbacks; if no ad is ready it dispatches that event itself with 0.1 as its argument, so
	/// the download resumes either way. Loyalty points are reset to 0, so when the restarted
	/// coroutine checks after its 0.1 second wait, the ad condition fails unless its threshold is 0
	/// or less.
	/// </summary>
	public void OnReadyToWatchSponsoredAd()
	{
		Account.Current.SaveProgress();

		if ( AdsManager.Instance.IsReadyNonRewarded() == true)
		{
			AdsManager.Instance.ShowAdNonRewarded( onStorySplashManagerAdsProviderAdSuccess, onStorySplashManagerAdsProviderAdSuccess, onStorySplashManagerAdsProviderAdSuccess);
		}
		else
		{
			EventDispatcher.Instance.Dispatch( onStorySplashManagerAdsProviderAdSuccess, 0.1f);
		}
		Account.Current.LoyaltyPoints = 0;
	}
	#endregion
}
