/*
 * Manages environment layers and avatar items for the story scene controller while a chapter
 * plays. Layer lookups resolve names through the chapter's alias table. They match names exactly,
 * or by substring when the name carries a '*' marker, and can create a video layer on demand under
 * a matching front or back environment. The avatar helpers look up a component asset, with an
 * optional fallback ID, record exposed or exposable items in account records and write the chosen
 * ID into the current avatar snapshot. Other helpers pause or resume video layers, hand reserve
 * character lists to deletion coroutines, route popups and restarts, and queue on-demand asset
 * pack downloads for the current checkpoint, restarting the shared loadCoroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using DG.Tweening;
using System;
using UnityEngine.Video;
using System.Linq;
using Firebase.Analytics;
using SimpleJSON;
using App42.Storage;
using App42.Common;
using UnityEngine.Rendering;

public partial class SceneStoryManager : MonoBehaviour
{
	/////////////////////////////////////////////////
	//AchievementIsUnlocked()
	/////////////////////////////////////////////////
	public static bool AchievementIsUnlocked(string _achievementID, JSONArray _achievements)
	{
		bool isUnlocked = false;
		// An empty array returns false without parsing the ID, so a malformed ID only throws when
		// there are achievements to check.
		if(_achievements.Count > 0)
		{
			// The ID is split at the first "id": the digits after it are the achievement number,
			// and the text before it, with every 'a' removed, is the group number; e.g. "a3id7"
			// gives IndexOf 2, achievement "7" and group "a3" → "3".
			int achievementID = System.Int32.Parse(_achievementID.Substring(_achievementID.IndexOf("id") + "id".Length));
			int achievementGroupID = System.Int32.Parse(_achievementID.Substring(0, _achievementID.IndexOf("id")).Replace("a", string.Empty));
			for (int a = 0; a < _achievements.Count; a++)
			{
				// Each entry is decoded by FlagPairCodec.ParseThreeThree into a group Number and
				// bits; the first entry whose Number equals the group and whose HasBitThree test
				// passes for the achievement ends the search with true.
				FlagPairCodec achievement = new FlagPairCodec();
				achievement.ParseThreeThree((string)_achievements[a]);
				if (achievement.Number == achievementGroupID && achievement.HasBitThree(achievementID))
				{
					return true;
				}
			}
		}
		// Reached only when no entry matched, so the value here is always false.
		return isUnlocked;
	}

	/////////////////////////////////////////////////
	//HideConnectionAndContinue()
	/////////////////////////////////////////////////
	private void HideConnectionAndContinue()
	{
		// The connecting animation is hidden before branching, so it is gone whichever path
		// CheckDownloadThenStart takes.
		CommonUserInterface.Instance.HideConnectingAnimation();
		CheckDownloadThenStart();
	}

	/////////////////////////////////////////////////
	//FadeInAfterAvatarClick()
	/////////////////////////////////////////////////
	private void FadeInAfterAvatarClick()
	{
		// Loading state and the pending avatar download flag are cleared before the fade starts,
		// so OnAvatarClickPart2 runs as the fade-in's completion callback with no download marked
		// pending.
		ResetLoadingState();
		isAvatarDownloadPending = false;
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.GetFader().FadeIn(new DG.Tweening.TweenCallback(OnAvatarClickPart2));
		// Counters are reset right after the fade is started, not when it completes, so they are
		// already zero while the fade runs.
		ResetCounters();
	}

	/////////////////////////////////////////////////
	//RestartGame()
	/////////////////////////////////////////////////
	private void RestartGame()
	{
		AppManager.Instance.RestartApp(true, false);
	}

	/////////////////////////////////////////////////
	//ShowNotGenuinePopup()
	/////////////////////////////////////////////////
	private void ShowNotGenuinePopup()
	{
		// The flag is set before the popup is built; both popup actions call QuitApplication, so
		// the popup offers no path back into the story, and the account email is appended to the
		// message.
		premiumChoiceManInTheMiddleAttack = 1;
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("notgenuinecopy") + " (" + Account.Current.Email + ")", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), new UnityEngine.Events.UnityAction(QuitApplication), new UnityEngine.Events.UnityAction(QuitApplication), ViewId.popupAccountSuspended, 0f);
	}

	/////////////////////////////////////////////////
	//FindChapterEndIndex()
	/////////////////////////////////////////////////
	private void FindChapterEndIndex()
	{
			try
			{
				// activeLayerIndex takes the position of "$CHAPTEND" in the decrypted story text;
				// an empty text leaves the previous value, and an exception such as a null text is
				// logged instead of thrown.
				if(decryptedStoryJson.Length > 0)
				{
					activeLayerIndex = decryptedStoryJson.IndexOf("$CHAPTEND");
				}
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
			// Not found (-1), a marker at position 0, and any earlier non-positive value all
			// become -1, so afterwards the field is either a positive index or -1.
			if(activeLayerIndex <= 0)
			{
				activeLayerIndex = -1;
			}
	}

	/////////////////////////////////////////////////
	//ApplyExposedAvatarItem()
	/////////////////////////////////////////////////
	private void ApplyExposedAvatarItem(AvatarPart _assetType, string _storyAvatarID, string _storyAvatarIDFallback, bool _updateSaveBackend = true)
	{
		// IDs shorter than two characters are ignored; nothing is recorded or logged for them.
		if (_storyAvatarID.Length > 1)
		{
			AssetAvatarComponent asset = AssetQueries.GetAvatarComponentAsset(_assetType, _storyAvatarID);
			// The fallback is tried only when the primary lookup fails and the fallback is
			// non-empty; one character is enough here, while ApplyExposableAvatarItem needs at
			// least two.
			if (null == asset && _storyAvatarIDFallback != null && _storyAvatarIDFallback.Length > 0)
			{
				_storyAvatarID = _storyAvatarIDFallback;
				asset = AssetQueries.GetAvatarComponentAsset(_assetType, _storyAvatarID);
			}
			if(null != asset)
			{
				// Only exposed assets are added to the primary record and the active story's
				// accessories, each with its own pack header index; other assets skip this but
				// still reach the avatar slot update.
				if(asset.exposition == AvatarVisibility.exposed)
				{
					Account.Current.GetPrimaryRecord().AddComponent(_storyAvatarID, asset.GetPackHeaderRef19().index);
					Account.Current.GetActiveStory2(-1).Data.AddAccessory(_storyAvatarID, asset.GetPackHeaderRef24().index);
				}
				if(_updateSaveBackend)
				{
					// The resolved ID, which may be the fallback, overwrites the slot for this
					// part in the current avatar, indexed by the AvatarPart enum value.
					Account.Current.GetSnapshot(-1).Data.GetCurrentAvatar().Components[(int)_assetType] = _storyAvatarID;
					return;
				}
			}
			else 
			{
				// Reached when neither ID resolved to an asset; only a notice carrying the ID is
				// emitted.
				AppUtilities.DiscardNoticeJ("OnApplicationFocusBasicSyncEcxeption" + _storyAvatarID);
			}
		}
	}

	/////////////////////////////////////////////////
	//LoadTitleScene()
	/////////////////////////////////////////////////
	public void LoadTitleScene()
	{
		SceneManager.LoadScene("XXX");
	}

	/////////////////////////////////////////////////
	//IsLayerNameMapped()
	/////////////////////////////////////////////////
	private bool IsLayerNameMapped(string _objectName)
	{
		// The alias is resolved first, then matched against back environment object names; the
		// mapping lists are searched only when no name matched, and front environments are not
		// consulted.
		string objectName = chapterKey.Data.ResolveAlias(_objectName);
		for (int i = 0; i < backEnvironments.Count; i++)
		{
			if(backEnvironments[i].gameObject.name.Equals(objectName))
			{
				return true;
			}
		}
		// Exceptions from the mapping scan are logged and the method falls through to false.
		try
		{
			for (int a = 0; a < backEnvironments.Count; a++)
			{
				for (int j = 0; j < backEnvironments[a].mappings.Count; j++)
				{
					if(backEnvironments[a].mappings[j].Equals(objectName))
					{
						return true;
					}
				}
			}
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
		}
		return false;
	}

	/////////////////////////////////////////////////
	//ShowHideEnvironmentLayer3()
	/////////////////////////////////////////////////
	private void ShowHideEnvironmentLayer3(string _environmentLayerName, float _fadingInTime, float _fadingOutTime, float _delay, bool _show, bool _destroyAtIniOrEnd)
	{
		// canvasGroupFound records whether any layer was acted on; the on-demand creation path
		// below runs only when none was.
		bool canvasGroupFound = false;
		bool anyValidity = false;
		string environmentLayerName = _environmentLayerName;
		// Alias resolution applies only to chapters with load version 3 or higher; older chapters
		// match on the raw name.
		if (chapterKey.Data.GetLoadVersion() >= 3)
		{
			environmentLayerName = chapterKey.Data.ResolveAlias(_environmentLayerName);
		}
		// A '*' anywhere switches to substring matching after all asterisks are stripped; e.g.
		// "fog*" affects every layer whose name contains "fog", while "fog" affects only a layer
		// named exactly that.
		if (environmentLayerName.Contains("*"))
		{
			anyValidity = true;
			environmentLayerName = environmentLayerName.Replace("*", "");
		}
		// Every matching layer is handled, not just the first, so layers with duplicate or
		// overlapping names all show or hide together.
		for(int index = 0; index < environmentLayers.Count; index++)
		{
			if(!anyValidity)
			{
				if(environmentLayers[index].gameObject.name.Equals(environmentLayerName))
				{
					canvasGroupFound = true;
					if(_show)
					{
						environmentLayers[index].Show(_fadingInTime, _fadingOutTime, _delay, videoPlaybackCamera, _destroyAtIniOrEnd);
					}
					else
					{
						environmentLayers[index].Hide(_fadingInTime, _fadingOutTime, _delay);
					}
				}
			}
			else
			{
				if(environmentLayers[index].gameObject.name.Contains(environmentLayerName))
				{
					canvasGroupFound = true;
					if(_show)
					{
						environmentLayers[index].Show(_fadingInTime, _fadingOutTime, _delay, videoPlaybackCamera, _destroyAtIniOrEnd);
					}
					else
					{
						environmentLayers[index].Hide(_fadingInTime, _fadingOutTime, _delay);
					}
				}
			}
		}
		if(!canvasGroupFound)
		{
			try
			{
				// A missing layer is created only when showing, the name contains "layervideo",
				// the chapter load version is at least 2, a video playback camera exists,
				// IsSafeAreaSupported is true and IsFdvpSet is false; any other case is reported
				// as not found.
				if(_show && environmentLayerName.Contains("layervideo") && chapterKey.Data.GetLoadVersion() >= 2 && null != videoPlaybackCamera && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.Instance.IsFdvpSet())
				{
					// The parent environment ID is the text before the first "layer"; e.g.
					// "forest2layervideo1" has "layer" at 7 and gives "forest2".
					string iD = environmentLayerName.Substring(0, environmentLayerName.IndexOf("layer"));
					GameObject layerParent = null;
					// Front environments are searched first; the first exact match receives the
					// new layer and the back list is then skipped.
					for(int index = 0; index < frontEnvironments.Count; index++)
					{
						if(frontEnvironments[index].gameObject.name.Equals(iD))
						{
							// The object is created inactive and named with the full layer name,
							// so Unity defers the manager's Awake until activation; it also gets a
							// CanvasGroup, the UIEnvironmentsFront render layer and the parent's
							// on-demand checkpoint index before joining environmentLayers.
							layerParent = new GameObject(environmentLayerName);
							layerParent.SetActive(false);
							layerParent.transform.SetParent(frontEnvironments[index].gameObject.transform, false);
							layerParent.AddComponent<CanvasGroup>();
							layerParent.layer = LayerMask.NameToLayer("UIEnvironmentsFront");
							StoryEnvironmentLayerManager layer = layerParent.AddComponent<StoryEnvironmentLayerManager>();
							layer.SetOnDemandResourcesCheckpointIndex(frontEnvironments[index].GetOnDemandResourcesCheckpointIndex());
							environmentLayers.Add(layer);
							break;
						}
					}
					if (null == layerParent)
					{
						for(int index = 0; index < backEnvironments.Count; index++)
						{
							if(backEnvironments[index].gameObject.name.Equals(iD))
							{
								layerParent = new GameObject(environmentLayerName);
								layerParent.SetActive(false);
								layerParent.transform.SetParent(backEnvironments[index].gameObject.transform, false);
								layerParent.AddComponent<CanvasGroup>();
								// A back environment parent still gives the new layer the
								// UIEnvironmentsFront render layer, the same as a front parent.
								layerParent.layer = LayerMask.NameToLayer("UIEnvironmentsFront");
								StoryEnvironmentLayerManager layer = layerParent.AddComponent<StoryEnvironmentLayerManager>();
								layer.SetOnDemandResourcesCheckpointIndex(backEnvironments[index].GetOnDemandResourcesCheckpointIndex());
								environmentLayers.Add(layer);
								break;
							}
						}
					}
					if (null != layerParent)
					{
						// The full list is scanned again with the same matching rules, so the
						// newly added layer is shown together with any other substring matches.
						for(int index = 0; index < environmentLayers.Count; index++)
						{
							if(!anyValidity)
							{
								if(environmentLayers[index].gameObject.name.Equals(environmentLayerName))
								{
									canvasGroupFound = true;
									if(_show)
									{
										environmentLayers[index].Show(_fadingInTime, _fadingOutTime, _delay, videoPlaybackCamera, _destroyAtIniOrEnd);
									}
									else
									{
										environmentLayers[index].Hide(_fadingInTime, _fadingOutTime, _delay);
									}
								}
							}
							else
							{
								if(environmentLayers[index].gameObject.name.Contains(environmentLayerName))
								{
									canvasGroupFound = true;
									if(_show)
									{
										environmentLayers[index].Show(_fadingInTime, _fadingOutTime, _delay, videoPlaybackCamera, _destroyAtIniOrEnd);
									}
									else
									{
										environmentLayers[index].Hide(_fadingInTime, _fadingOutTime, _delay);
									}
								}
							}
						}
					}
					// Reported when neither a front nor a back environment matched the derived ID.
					if (!canvasGroupFound)
					{
						AppUtilities.DiscardNoticeJ("Error. ShowHideEnvironmentLayer(), environmentLayer " + environmentLayerName + " not found.");
					}
				}
				else
				{
					AppUtilities.DiscardNoticeJ("Error. ShowHideEnvironmentLayer(), environmentLayer " + environmentLayerName + " not found.");
				}
			}
			catch (Exception ex)
			{
				// Any exception in the creation path is logged, not rethrown.
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
	}

	/////////////////////////////////////////////////
	//MarkReadyAndStart()
	/////////////////////////////////////////////////
	private void MarkReadyAndStart()
	{
		// Both flags are updated before TryPremiumChoice runs, so that call already sees no
		// pending ad request and a locked transition.
		isAdRequestPending = false;
		isTransitionLocked = true;
		TryPremiumChoice();
	}

	/////////////////////////////////////////////////
	//InvokePlayerExtension()
	/////////////////////////////////////////////////
	private void InvokePlayerExtension(string _extension)
	{
		// The player's view is found by matching the active story's current avatar; when none is
		// found the extension is skipped without a notice.
		ViewEntry playerCharacter = FindCharacterByRecord(Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar());
		if(playerCharacter != null)
		{
			playerCharacter.ViewObject.GetComponent<PlayerCharacterManager>().InvokeExtension(_extension);
		}
	}

	/////////////////////////////////////////////////
	//OnFullGraphicsSelected()
	/////////////////////////////////////////////////
	private void OnFullGraphicsSelected()
	{
		// The variant is stored and the analytics event logged before the restart popup is shown.
		Account.Current.SetCurrentUser(BuildVariant.full);
		FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.gmSelect.ToString(), DiagnosticEvent.gmFull.ToString(), AnalyticsEvent.gmLocSett.ToString(), false, false);
		ShowRestartRequiredPopup();
	}

	/////////////////////////////////////////////////
	//ResumeVideoLayers()
	/////////////////////////////////////////////////
	private void ResumeVideoLayers()
	{
		for(int index = 0; index < environmentLayers.Count; index++)
		{
			// Only non-null, active layers whose name contains "layervideo" but not "loop" are
			// resumed; looping video layers are left as they are.
			if(null != environmentLayers[index] && environmentLayers[index].gameObject.name.Contains("layervideo") && !environmentLayers[index].gameObject.name.Contains("loop") && environmentLayers[index].gameObject.activeSelf)
			{
				environmentLayers[index].ResumeVideoIfPaused();
			}
		}
	}

	/////////////////////////////////////////////////
	//CheckDownloadThenStart()
	/////////////////////////////////////////////////
	private void CheckDownloadThenStart()
	{
		// Completed flag 22 selects the branch: while it is unset the story flow coroutine starts,
		// and once it is set the achievement reward is claimed instead.
		if(!Account.Current.IsCompletedFlagSet(22))
		{
			StartCoroutine(StoryFlowRoutine());
		}
		else
		{
			ClaimAchievementReward();
		}
	}

	/////////////////////////////////////////////////
	//ApplyExposableAvatarItem()
	/////////////////////////////////////////////////
	private void ApplyExposableAvatarItem(AvatarPart _assetType, string _storyAvatarID, string _storyAvatarIDFallback, bool _updateBackend = true)
	{
		if (_storyAvatarID.Length > 1)
		{
			AssetAvatarComponent asset = AssetQueries.GetAvatarComponentAsset(_assetType, _storyAvatarID);
			// Unlike ApplyExposedAvatarItem, the fallback needs at least two characters, only
			// exposable assets are recorded, they go to the preferred anthology with different
			// pack header indexes, and a different notice is used on failure.
			if (null == asset && _storyAvatarIDFallback != null && _storyAvatarIDFallback.Length > 1)
			{
				_storyAvatarID = _storyAvatarIDFallback;
				asset = AssetQueries.GetAvatarComponentAsset(_assetType, _storyAvatarID);
			}
			if(null != asset)
			{
				// Assets that are not exposable skip the records but still reach the avatar slot
				// update when _updateBackend is true.
				if(asset.exposition == AvatarVisibility.exposable)
				{
					Account.Current.GetPreferredAnthology().AddComponent(_storyAvatarID, asset.GetPackHeaderRef03().index);
					Account.Current.GetActiveStory2(-1).Data.AddAccessory(_storyAvatarID, asset.GetPackHeaderRef28().index);
				}
				if(_updateBackend)
				{
					Account.Current.GetSnapshot(-1).Data.GetCurrentAvatar().Components[(int)_assetType] = _storyAvatarID;
					return;
				}
			}
			else
			{
				AppUtilities.DiscardNoticeE("-" + _storyAvatarID);
			}
		}
	}

	/////////////////////////////////////////////////
	//SubmitDialogInputVariable()
	/////////////////////////////////////////////////
	private void SubmitDialogInputVariable()
	{
		// Three sources are tried in order: the filtered typed answer if longer than one
		// character, then the placeholder text if non-empty, then a fixed default of 123456 for
		// integers or "error" for text; in each case a value is written only if the story variable
		// already exists.
		string answerText = AppUtilities.FilterAllowedGlyphs(EventDispatcher.Instance.GetStringPayload());
		if (answerText != null && answerText.Length > 1)
		{
			// The variable name comes from the last read-input step in the session; integer inputs
			// are parsed with ParseIntOrDefaultA and written through WriteIntVariableSilently,
			// while text inputs are assigned to the story's variable state directly.
			if(currentStory.variablesState[gameSession.FindLastReadInputStep().AsDialogReadInputStep().VariableName] != null)
			{
				if(gameSession.FindLastReadInputStep().AsDialogReadInputStep().GetDialogContentType() == NumberFormat.integer)
				{
					StoryVariables.WriteIntVariableSilently(gameSession.FindLastReadInputStep().AsDialogReadInputStep().VariableName, AppUtilities.ParseIntOrDefaultA(answerText));
				}
				else
				{
					currentStory.variablesState[gameSession.FindLastReadInputStep().AsDialogReadInputStep().VariableName] = answerText;
				}
			}
		}
		else if (DialogReadInputManager.GetPlaceholderText() != null && DialogReadInputManager.GetPlaceholderText().Length > 0)
		{
			if(currentStory.variablesState[gameSession.FindLastReadInputStep().AsDialogReadInputStep().VariableName] != null)
			{
				if(gameSession.FindLastReadInputStep().AsDialogReadInputStep().GetDialogContentType() == NumberFormat.integer)
				{
					StoryVariables.WriteIntVariableSilently(gameSession.FindLastReadInputStep().AsDialogReadInputStep().VariableName, AppUtilities.ParseIntOrDefaultA(DialogReadInputManager.GetPlaceholderText()));
				}
				else
				{
					currentStory.variablesState[gameSession.FindLastReadInputStep().AsDialogReadInputStep().VariableName] = DialogReadInputManager.GetPlaceholderText();
				}
			}
		}
		else if (currentStory.variablesState[gameSession.FindLastReadInputStep().AsDialogReadInputStep().VariableName] != null)
		{
			if(gameSession.FindLastReadInputStep().AsDialogReadInputStep().GetDialogContentType() == NumberFormat.integer)
			{
				StoryVariables.WriteIntVariableSilently(gameSession.FindLastReadInputStep().AsDialogReadInputStep().VariableName, 123456);
			}
			else
			{
				currentStory.variablesState[gameSession.FindLastReadInputStep().AsDialogReadInputStep().VariableName] = "error";
			}
		}
		// The story action runs and the input step pulses even when no variable was written.
		RunSafeStoryAction();
		gameSession.FindLastReadInputStep().StartPulse(0f, 1);
	}

	/////////////////////////////////////////////////
	//OnStoryCurrencyInfoClickPart2()
	/////////////////////////////////////////////////
	public void OnStoryCurrencyInfoClickPart2()
	{
		// Header events are paused, canvases and cameras disabled and the player render hidden
		// before the purchasing view opens filtered to hard currency.
		if(null != storyInterfaceHeaderManager)
		{
			storyInterfaceHeaderManager.PauseEvents();
		}
		DisableCanvases();
		DisableCameras();
		HidePlayerCharacterRender();
		CommonUserInterface.Instance.GetPurchasingViewManager().SetResourcesFilter(CurrencyType.hardCurrency);
		CommonUserInterface.Instance.GetPurchasingViewManager().Show(false);
		// Audio is paused only when PauseActiveVideoLayers reports true.
		if(PauseActiveVideoLayers())
		{
			PauseAudio();
		}
		ApplicationFocusManager.Activate();
	}

	/////////////////////////////////////////////////
	//PauseAudio()
	/////////////////////////////////////////////////
	private void PauseAudio()
	{
		AudioManager.Instance.PauseAll();
	}

	/////////////////////////////////////////////////
	//ShowActiveEffectTags()
	/////////////////////////////////////////////////
	private void ShowActiveEffectTags()
	{
		// Each stored visual effect is cut at its first underscore to get its tag; e.g.
		// "rain_heavy" shows every effect tagged "rain", and a name without '_' is used whole.
		if(IsPostProcessingEnabled() && null != imageEffects)
		{
			for(int index = 0; index < Account.Current.GetActiveStory2(-1).Data.VisualEffects.Count; index++)
			{
				string effectTag = Account.Current.GetActiveStory2(-1).Data.VisualEffects[index];
				if(effectTag.Contains("_"))
				{
					effectTag = effectTag.Substring(0, effectTag.IndexOf("_"));
				}
				imageEffects.ShowAllEffectsWithTag(effectTag);
			}
		}
	}

	/////////////////////////////////////////////////
	//ShowStoryChat()
	/////////////////////////////////////////////////
	private void ShowStoryChat(int _newSceneType)
	{
		// The pre-warm fader is faded out only when it is active and not busy, so a fade already
		// running is not interrupted.
		if(preWarmFader.gameObject.activeSelf && !preWarmFader.IsBusy())
		{
			preWarmFader.FadeOut(null);
		}
		AddInteraction(100);
		// Chat state is written to the active story before the chat is built: attempt set to 1,
		// the setting set to the sequence's session ID, and that chat's history fetched or created
		// with the sequence's persistence flag.
		Account.Current.GetActiveStory2(-1).Data.ChatAttempt = 1;
		Account.Current.GetActiveStory2(-1).Data.ChatSetting = chatSequence.SessionId;
		EventLog chatData = Account.Current.GetActiveStory2(-1).Data.GetOrAddChat(Account.Current.GetActiveStory2(-1).Data.ChatSetting, chatSequence.IsPersistent);
		GameObject chatTop = UnityEngine.Object.Instantiate(storyChatPrefab);
		chatTop.transform.SetParent(itemFoundDialogPivot.transform, false);
		chatTop.GetComponent<StoryChatManager>().Initialize(chatData.GetSeries(), audioController, chapterKey);
		// Scene type 0 uses the first appear animation; any other value uses the second and also
		// hides the header.
		if(_newSceneType == 0)
		{
			chatTop.GetComponent<StoryChatManager>().AppearAnimation0();
		}
		else
		{
			chatTop.GetComponent<StoryChatManager>().AppearAnimation1();
			if(null != storyInterfaceHeaderManager)
			{
				storyInterfaceHeaderManager.Hide();
			}
		}
		// The chat object is registered in chatEntries under its session ID through
		// CreateDeletionEntry.
		chatEntries.Add(CreateDeletionEntry(Account.Current.GetActiveStory2(-1).Data.ChatSetting, chatTop));
		if(IsPostProcessingEnabled() && null != imageEffects)
		{
			// With post-processing enabled, every effect tagged "blur" is shown while the chat is
			// open.
			imageEffects.ShowAllEffectsWithTag("blur");
		}
	}

	/////////////////////////////////////////////////
	//IsLayerActive()
	/////////////////////////////////////////////////
	private bool IsLayerActive(string _objectName)
	{
		// Unlike IsLayerNameMapped, only back environment names are checked, the mapping lists are
		// ignored, and the matching object itself must be active (activeSelf, not its parents).
		string objectName = chapterKey.Data.ResolveAlias(_objectName);
		for (int index = 0; index < backEnvironments.Count; index++)
		{
			if(backEnvironments[index].gameObject.name.Equals(objectName) && backEnvironments[index].gameObject.activeSelf)
			{
				return true;
			}
		}
		return false;
	}

	/////////////////////////////////////////////////
	//FlushPendingDeletions()
	/////////////////////////////////////////////////
	private void FlushPendingDeletions()
	{
		// The reserve list is copied and then cleared at once, so the coroutine deletes a snapshot
		// and entries added while it runs are left untouched.
		List<ViewEntry> objectsToDelete = new List<ViewEntry>();
		for (int index = 0; index < reserveCharactersE.Count; index++)
		{
			objectsToDelete.Add(reserveCharactersE[index]);
		}
		reserveCharactersE.Clear();
		StartCoroutine(DeleteObjectsCoroutine2(objectsToDelete));
	}

	/////////////////////////////////////////////////
	//GetCachedItems()
	/////////////////////////////////////////////////
	private KeyedInt[] GetCachedItems()
	{
		// Ink stat variables are applied first so chapterSlots reflects them; the field's array
		// reference is returned, so callers share it.
		ApplyInkStatVariables();
		return chapterSlots;
	}

	/////////////////////////////////////////////////
	//RefreshCache()
	/////////////////////////////////////////////////
	private void RefreshCache()
	{
		SaveStoryProgress();
	}

	/////////////////////////////////////////////////
	//DisableCameras()
	/////////////////////////////////////////////////
	private void DisableCameras()
	{
		// Each camera's whole GameObject is deactivated, not just its Camera component.
		for (int index = 0; index < cameras.Count; index++)
		{
			cameras[index].gameObject.SetActive(false);
		}
	}

	/////////////////////////////////////////////////
	//PlayLayerParticles()
	/////////////////////////////////////////////////
	private void PlayLayerParticles(string _environmentLayerName)
	{
		// Matching follows the same '*' substring rule as ShowHideEnvironmentLayer3 but without
		// alias resolution, and nothing is created when no layer matches; only a notice is
		// emitted.
		bool layerFound = false;
		bool anyValidity = false;
		if (_environmentLayerName.Contains("*"))
		{
			anyValidity = true;
			_environmentLayerName = _environmentLayerName.Replace("*", "");
		}
		for(int index = 0; index < environmentLayers.Count; index++)
		{
			if(!anyValidity)
			{
				if(environmentLayers[index].gameObject.name.Equals(_environmentLayerName))
				{
					layerFound = true;
					environmentLayers[index].PlayParticles();
				}
			}
			else
			{
				if(environmentLayers[index].gameObject.name.Contains(_environmentLayerName))
				{
					layerFound = true;
					environmentLayers[index].PlayParticles();
				}
			}
		}
		if(!layerFound)
		{
			AppUtilities.DiscardNoticeJ("Error. PlayParticlesForEnvironmentLayer(), environmentLayer " + _environmentLayerName + " not found.");
		}
	}

	/////////////////////////////////////////////////
	//EnableOffscreenRender()
	/////////////////////////////////////////////////
	private void EnableOffscreenRender()
	{
		// The offscreen player render is enabled when there are scene frames, reserveCharactersG
		// entries or active characters; otherwise its current state is left unchanged.
		if(sceneFrameCount > 0 || reserveCharactersG.Count > 0 || activeCharacters.Count > 0)
		{
			playerCharacterOffscreenRenderCamera.gameObject.SetActive(true);
			playerCharacterRenderTextureCanvas.enabled = true;
		}
	}

	/////////////////////////////////////////////////
	//ShowBackendErrorPopup()
	/////////////////////////////////////////////////
	private void ShowBackendErrorPopup()
	{
		// The pending ad flag is cleared before the popup, whose retry button calls
		// RequestPremiumChoiceFromBackend.
		isAdRequestPending = false;
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error") + " (" + Account.Current.Email + ")", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), new UnityEngine.Events.UnityAction(RequestPremiumChoiceFromBackend), ViewId.popupBackendError, 0f, 28);
	}

	/////////////////////////////////////////////////
	//RemoveAssetPacksByName()
	/////////////////////////////////////////////////
	private void RemoveAssetPacksByName(string _name)
	{
		List<ViewEntry> objectsToDelete = new List<ViewEntry>();
		List<ViewEntry> objectsToKeep = new List<ViewEntry>();
		for (int index = 0; index < reserveCharactersF.Count; index++)
		{
			// A null or empty name sends every reserveCharactersF entry to deletion; otherwise
			// entries whose Title differs from _name are deleted and those equal to it are kept.
			if(_name == null || _name.Length == 0 || (_name.Length > 0 && !reserveCharactersF[index].Title.Equals(_name)))
			{
				objectsToDelete.Add(reserveCharactersF[index]);
			}
			else
			{
				objectsToKeep.Add(reserveCharactersF[index]);
			}
		}
		// The field is replaced by the kept list before the disappear coroutine runs on the rest.
		reserveCharactersF = objectsToKeep;
		StartCoroutine(DisappearNpcRoutine(objectsToDelete));
	}

	/////////////////////////////////////////////////
	//QueueChapterAssetDownloads2()
	/////////////////////////////////////////////////
	private int QueueChapterAssetDownloads2()
	{
		// Counts every pack queued below, whatever its keepAlive setting, and compares each
		// checkpoint against the current step's checkpoint index.
		int numNonKeepAliveBundles = 0;
		int currentCheckpointIndex = gameSession.GetLastStep().AsCheckpointLoader().checkpointIndex;

		// Progress[0] of the active story state selects the chapter entry in
		// storyHeader.chapterAssetPacks.
		int chapterIndex = Account.Current.GetActiveStory2(-1).State.Progress[0];
		for (int packIndex = 0; packIndex < storyHeader.chapterAssetPacks[chapterIndex].assetPacks.Count; packIndex++)
		{
			// A pack qualifies only with a non-negative index, IsAssetPackDisabled true for the
			// chapter, and a non-empty on-demand checkpoint list.
			if (storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].index >= 0 && DisplayQualityManager.IsAssetPackDisabled(storyHeader.chapterAssetPacks[chapterIndex]) && null != storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints && storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints.Count > 0)
			{
				// Checkpoints are scanned from last to first; the first whose minInkRevision is at
				// or below the story's Checkpoint decides: a different checkpointIndex skips the
				// pack, a matching one queues it. E.g. revisions 0, 5, 9 with Checkpoint 6: the
				// entry with 5 decides.
				for (int stepIndex = (storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints.Count - 1); stepIndex >= 0; stepIndex--)
				{
					if (Account.Current.GetActiveStory2(-1).State.Checkpoint >= storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints[stepIndex].minInkRevision)
					{
						if(storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints[stepIndex].checkpointIndex != currentCheckpointIndex)
						{
							break;
						}
						// A non-negative storyIndexOptional queues the pack under that story index
						// instead of storyHeader.index; all other arguments are identical.
						if(storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].storyIndexOptional >= 0)
						{
							// The skip argument is true when the chapter skips keep-alive bundles
							// for default compression and the display key is default, or skips
							// them for low-end devices and the primary tier is lowEnd.
							AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPack, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].storyIndexOptional, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].index, DownloadProceedMode.startDownloadAndProceed, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].keepAlive, true, false, null, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints[stepIndex].checkpointIndex, (storyHeader.chapterAssetPacks[chapterIndex].skipLoadKeepAliveBundlesForDefaultCompression && DisplayQualityManager.IsDefaultKey()) || (storyHeader.chapterAssetPacks[chapterIndex].skipLoadKeepAliveBundlesForLowEndDevices && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd), "", false, false);
						}
						else
						{
							AssetsManager.Instance.QueueAssetBundleDownload(AssetBundleKind.AssetBundleStoryAssetPack, storyHeader.index, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].index, DownloadProceedMode.startDownloadAndProceed, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].keepAlive, true, false, null, storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].onDemandResourcesCheckpoints[stepIndex].checkpointIndex, (storyHeader.chapterAssetPacks[chapterIndex].skipLoadKeepAliveBundlesForDefaultCompression && DisplayQualityManager.IsDefaultKey()) || (storyHeader.chapterAssetPacks[chapterIndex].skipLoadKeepAliveBundlesForLowEndDevices && DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd), "", false, false);
						}
						AppUtilities.IgnoreMessageA("Asset pack has been LOADED according to on demand resources data:" + storyHeader.chapterAssetPacks[chapterIndex].assetPacks[packIndex].index.ToString());
						numNonKeepAliveBundles++;
						break;
					}
				}
			}
		}
		// Any previous load coroutine is stopped before a new OnDemandDownloadCoroutine starts, so
		// at most one runs from here; with nothing queued the existing coroutine is left alone.
		if(numNonKeepAliveBundles > 0)
		{
			if(null != loadCoroutine)
			{
				StopCoroutine(loadCoroutine);
			}
			loadCoroutine = StartCoroutine(OnDemandDownloadCoroutine());
		}
		// The count of queued packs is returned, 0 when none qualified.
		return numNonKeepAliveBundles;
	}
}
