/*
 * Partial Account class that rotates which stories are offered next, edits several id lists, and
 * turns account state into a SimpleJSON object for saving. PickNextStoryIds moves the head of
 * hiddenAnthologies into archivedAnthologies and then calls BuildStoryQueue. ApplyPendingSave
 * merges a stashed savedJson through ResolveSaveSlots and LoadFromJson, then calls SaveProgress.
 * BuildSaveJson also writes a few values to PlayerPrefs each time it runs. Its isFull flag adds
 * locale and alert data, and it also decides whether anthology states are copied into story saves
 * first. The remaining methods check slotRecords chapter bits, either to report them or to list
 * finished anthologies.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using System;

public partial class Account
{
	/// <summary>
	/// Returns the ids to show next; the first entry is the story just taken from
	/// hiddenAnthologies. When the archive is empty, the anthology for ActiveShareSlot (or
	/// fallbackIndex when ActiveShareSlot is negative) is first dropped from hiddenAnthologies, as
	/// long as more than one entry is left. Example: archived=[], hidden=[4,7,9], active anthology
	/// index 7. Hidden becomes [4,9]. 4 is taken and its view index incremented, leaving hidden
	/// [9]. Because the archive is empty, 9 is appended, so the result is [4,9] and archived
	/// becomes [4].
	/// </summary>
	public List<int> PickNextStoryIds(int fallbackIndex)
	{
		List<int> list = new List<int>();
		if (archivedAnthologies.Count == 0)
		{
			AssetAnthology assetAnthology = null;
			if (ActiveShareSlot >= 0)
			{
				assetAnthology = AssetQueries.GetAnthologyByStoryUnsafe(ActiveShareSlot, false);
			}
			else
			{
				if (fallbackIndex >= 0)
				{
					assetAnthology = AssetQueries.GetAnthologyByStorySafe(fallbackIndex);
				}
			}
			if (null != assetAnthology && hiddenAnthologies.Count > 1 && hiddenAnthologies.Contains(assetAnthology.header.index))
			{
				hiddenAnthologies.Remove(assetAnthology.header.index);
			}
		}
		if (hiddenAnthologies.Count > 0)
		{
			list.Add(hiddenAnthologies[0]);
			SaveSlotData slotData = GetOrAddStory(hiddenAnthologies[0]);
			if (slotData != null)
			{
				slotData.IncrementViewIndex();
			}
			hiddenAnthologies.RemoveAt(0);
		}
		// Fills the remaining entries. With no archive it uses the next one or two hidden ids.
		// With one archived id it uses that id plus the next hidden id. With two or more it uses
		// the last two archived ids.
		if (archivedAnthologies.Count == 0)
		{
			if (hiddenAnthologies.Count >= 1)
			{
				list.Add(hiddenAnthologies[0]);
			}
			if (hiddenAnthologies.Count >= 2)
			{
				list.Add(hiddenAnthologies[1]);
			}
		}
		else
		{
			if (archivedAnthologies.Count == 1)
			{
				list.Add(archivedAnthologies[0]);
				if (hiddenAnthologies.Count >= 1)
				{
					list.Add(hiddenAnthologies[0]);
				}
			}
			else
			{
				if (archivedAnthologies.Count >= 2)
				{
					list.Add(archivedAnthologies[archivedAnthologies.Count - 2]);
					list.Add(archivedAnthologies[archivedAnthologies.Count - 1]);
				}
			}
		}
		// Once the archive holds two or more ids, the oldest is dropped before appending, so it
		// stays at two.
		if (archivedAnthologies.Count >= 2)
		{
			archivedAnthologies.RemoveAt(0);
		}
		archivedAnthologies.Add(list[0]);
		BuildStoryQueue();
		return list;
	}

	/// <summary>
	/// Builds a new list instead of removing in place, so every entry whose ParsedValue equals
	/// value is dropped and order is kept.
	/// </summary>
	public void RemoveQueuedAction(string value)
	{
		List<ResponseParser> list = new List<ResponseParser>();
		for (int i = 0; i < CardEntries.Count; i++)
		{
			if (!CardEntries[i].ParsedValue.Equals(value))
			{
				list.Add(CardEntries[i]);
			}
		}
		CardEntries = list;
	}

	/// <summary>
	/// Acts only on a non-empty savedJson, and clears it on every path, so one stash is applied at
	/// most once.
	/// </summary>
	public void ApplyPendingSave()
	{
		if (null != savedJson && savedJson.Count > 0)
		{
			// ChapterIndex is captured here and restored after loading, so loading the stash does
			// not change the current chapter.
			int chapterIndex = ChapterIndex;
			isDirty = true;
			ResolveSaveSlots(savedJson);
			LoadFromJson(savedJson, false, false);
			// Story locks are refreshed only on the first launch, and the flag is cleared right
			// after so this happens once.
			if (IsFirstLaunch)
			{
				RefreshStoryLocks();
				IsFirstLaunch = false;
			}
			ChapterIndex = chapterIndex;
			SaveProgress();
		}
		savedJson = null;
	}

	/// <summary>
	/// Fractional seconds from LastLoginAt to the current local time; GetSessionSecondsCopy
	/// computes the same value.
	/// </summary>
	public double GetSessionSeconds2()
	{
		return (DateTime.Now - LastLoginAt).TotalSeconds;
	}

	/// <summary>
	/// Counters that are zero and strings that are empty are left out of the object. Theme, mode,
	/// email, identifiers, active slots, slot record arrays and timestamps are always written. The
	/// PlayerPrefs writes and saves happen on every call, whatever isFull is.
	/// </summary>
	private JSONObject BuildSaveJson(bool isFull)
	{
		JSONObject json = new JSONObject();
		UnityEngine.PlayerPrefs.SetFloat("fog", PlaybackSpeed);
		UnityEngine.PlayerPrefs.SetFloat("bdgsspr", ScrollOffset);
		UnityEngine.PlayerPrefs.SetInt("$PRELOADASSET", LastSaveCounter);
		UnityEngine.PlayerPrefs.SetInt("frsgcmsg64", IntroNumber);
		UnityEngine.PlayerPrefs.Save();
		if (AvatarUrl.Length > 0)
		{
			json["sind"] = AvatarUrl;
		}
		if (Notifications != 0)
		{
			json["frcnt"] = Notifications.ToString();
		}
		if (LoadVersion != 0)
		{
			json["retry"] = LoadVersion.ToString();
		}
		if (ChapterIndex != 0)
		{
			json["$"] = ChapterIndex.ToString();
		}

		{
			int theme = (int)CurrentTheme;
			json["OnFriendsCurrencyPopupCollect"] = theme.ToString();
		}

		{
			int mode = (int)CurrentMode;
			json[""] = mode.ToString();
		}
		PlayerPrefs.SetInt("p", (int)CurrentMode);
		PlayerPrefs.Save();
		if (FirstDayStreak != 0)
		{
			json["OnReturnRewardPopupHide"] = FirstDayStreak.ToString();
		}
		if (LoyaltyPoints != 0)
		{
			json[". "] = LoyaltyPoints.ToString();
		}
		if (FlagsPrimary != 0)
		{
			json["OnStorySplashManagerAdsProviderAdSuccess"] = FlagsPrimary.ToString();
		}
		if (BonusPoints != 0)
		{
			json[""] = BonusPoints.ToString();
		}
		if ((int)CurrentUser != 0)
		{
			int currentUser = (int)CurrentUser;
			json[" not found."] = currentUser.ToString();
		}
		if (CoinCount != 0)
		{
			json["<i>"] = CoinCount.ToString();
		}
		if (InAppCount != 0)
		{
			json["variant"] = InAppCount.ToString();
		}
		if (ChapterScore != 0)
		{
			json["assetbundleavatarextensionpack"] = ChapterScore.ToString();
		}
		if (ChapterCount != 0)
		{
			json["sk"] = ChapterCount.ToString();
		}
		// Anthology states are written only when at least one exists.
		if (!HasNoNotGenuineCopies())
		{
			int componentCount = 0;
			JSONArray statesArray = new JSONArray();
			for (int i = 0; i < AnthologyStates.Count; i++)
			{
				// Only in the non-full save are a story save's avatar components and pack ids
				// overwritten from the matching anthology state. A save whose mode is 0 also adds
				// its component count to componentCount.
				if (!isFull && AnthologyStates[i].AvatarComponents.Count > 0 && AssetQueries.GetFirstAnthologyStoryIndex(AnthologyStates[i].AssetIndex) >= 1)
				{
					// This is the story save for the anthology's first story index.
					SaveStateSync storySave = GetStorySave(AssetQueries.GetFirstAnthologyStoryIndex(AnthologyStates[i].AssetIndex), 1);
					if (storySave != null)
					{
						// When the secondary index is brought into line here, the sync level is
						// also set to 1, so this save's labels are not added to componentCount
						// below.
						if (AnthologyStates[i].SecondaryIndex != storySave.State.Index)
						{
							AnthologyStates[i].SecondaryIndex = storySave.State.Index;
							storySave.State.SetSyncLevelA(1);
						}
						// These are copies of the anthology state's lists, so later edits to those
						// lists do not reach the story save.
						storySave.Extra.Labels = new List<string>(AnthologyStates[i].AvatarComponents);
						storySave.Extra.Ids = new List<int>(AnthologyStates[i].AvatarPackIds);
						if (storySave.State.GetSyncLevelA() == 0)
						{
							componentCount += storySave.Extra.Labels.Count;
						}
					}
				}
				statesArray.Add(AnthologyStates[i].ToJson(isFull));
			}
			json["notgenuinecopy"] = statesArray;
			// Only the non-full save reports the totalled component count, passing it as a string
			// to DiscardNoticeB.
			if (!isFull)
			{
				AppUtilities.DiscardNoticeH("sendcardbynick");
				AppUtilities.DiscardNoticeB("" + componentCount);
			}
		}
		json["$NPCPROPIGNORECLEAR"] = Email;
		if (isFull)
		{
			json[""] = CurrentLocale;
			// Each alerts object is assigned to json only after its arrays are built. If an
			// exception occurs partway, the object being built is left out, while the keys already
			// set stay in place.
			try
			{
				JSONObject alerts = new JSONObject();
				JSONArray pendingArray = new JSONArray();
				for (int j = 0; j < PendingAlerts.Count; j++)
				{
					JSONObject item = new JSONObject();
					item.Add("ok", PendingAlerts[j].RetryCount);
					item.Add("OnBackendRequestCustomProfileSuccess", PendingAlerts[j].FirstPart);
					item.Add("specialcurrencyoptionnotenough", PendingAlerts[j].SecondPart);
					item.Add("$", PendingAlerts[j].ErrorCount);
					pendingArray.Add(item);
				}
				alerts.Add("env", pendingArray);
				JSONArray readArray = new JSONArray();
				for (int j = 0; j < ReadAlerts.Count; j++)
				{
					JSONObject item = new JSONObject();
					item.Add("Critical error, could not load asset bundle:", ReadAlerts[j].RetryCount);
					item.Add("achievtitle", ReadAlerts[j].FirstPart);
					item.Add("Vol", ReadAlerts[j].SecondPart);
					item.Add("", ReadAlerts[j].ErrorCount);
					readArray.Add(item);
				}
				alerts.Add("<align=\"center\"><alpha=#88>", readArray);
				json["socialcollectedcardopenv2"] = alerts;
				JSONObject archivedAlerts = new JSONObject();
				JSONArray dismissedArray = new JSONArray();
				for (int j = 0; j < DismissedAlerts.Count; j++)
				{
					JSONObject item = new JSONObject();
					item.Add("\u00A0\u200B", DismissedAlerts[j].RetryCount);
					item.Add("SaveSlotsItem.GetLocalizedCostData() - productData is null.", DismissedAlerts[j].FirstPart);
					item.Add("OnPopupStoryRestartManagerRestartStory3", DismissedAlerts[j].SecondPart);
					item.Add("energyhinttitle", DismissedAlerts[j].ErrorCount);
					dismissedArray.Add(item);
				}
				archivedAlerts.Add(":", dismissedArray);
				JSONArray expiredArray = new JSONArray();
				for (int j = 0; j < ExpiredAlerts.Count; j++)
				{
					JSONObject item = new JSONObject();
					item.Add("CLIENT.SCREEN.REWARD.", ExpiredAlerts[j].RetryCount);
					item.Add("aind", ExpiredAlerts[j].FirstPart);
					item.Add("e1ct", ExpiredAlerts[j].SecondPart);
					item.Add("dynamic", ExpiredAlerts[j].ErrorCount);
					expiredArray.Add(item);
				}
				archivedAlerts.Add("ok", expiredArray);
				json["<"] = archivedAlerts;
			}
			catch (Exception e)
			{
				AppUtilities.LogExceptionPrefixNo(e);
			}
		}
		json["nam"] = AppUtilities.DeviceIdOrGeneratedA();
		// May create and store authToken as a side effect the first time it is called.
		json["errortitle"] = GetCachedIdentifier();
		json["bestvalue"] = ActiveSlot.ToString();
		json["restartseason"] = ActiveShareSlot.ToString();
		json["OnBackendRequestSendMessageException"] = ActiveAnthologySlot.ToString();
		// These share, favorite, flagged and message lists are written only when they hold more
		// than one entry. PendingIds, below, is written when it holds any.
		if (ActiveShareList.Count > 1)
		{
			JSONArray shareArray = new JSONArray();
			for (int j = 0; j < ActiveShareList.Count; j++)
			{
				shareArray.Add(ActiveShareList[j].ToString());
			}
			json["OnMissingPreview2CdnFailed"] = shareArray;
		}
		if (ActiveShareListV2.Count > 1)
		{
			JSONArray shareArrayV2 = new JSONArray();
			for (int j = 0; j < ActiveShareListV2.Count; j++)
			{
				shareArrayV2.Add(ActiveShareListV2[j].ToString());
			}
			json["\""] = shareArrayV2;
		}
		if (PendingIds.Count > 0)
		{
			JSONArray pendingIdsArray = new JSONArray();
			for (int j = 0; j < PendingIds.Count; j++)
			{
				pendingIdsArray.Add(PendingIds[j].ToString());
			}
			json["gft"] = pendingIdsArray;
		}
		if (FavoriteIds.Count > 1)
		{
			JSONArray favoritesArray = new JSONArray();
			for (int j = 0; j < FavoriteIds.Count; j++)
			{
				favoritesArray.Add(FavoriteIds[j].ToString());
			}
			json[" "] = favoritesArray;
		}
		if (FlaggedEntries.Count > 1)
		{
			JSONArray flaggedArray = new JSONArray();
			for (int j = 0; j < FlaggedEntries.Count; j++)
			{
				flaggedArray.Add(FlaggedEntries[j].ToString());
			}
			json["socialdequeusp1gettitle"] = flaggedArray;
		}
		if (FavoriteShareIds.Count > 1)
		{
			JSONArray favoriteSharesArray = new JSONArray();
			for (int j = 0; j < FavoriteShareIds.Count; j++)
			{
				favoriteSharesArray.Add(FavoriteShareIds[j]);
			}
			json[""] = favoriteSharesArray;
		}
		if (Messages.Count > 1)
		{
			JSONArray messagesArray = new JSONArray();
			for (int j = 0; j < Messages.Count; j++)
			{
				messagesArray.Add(Messages[j].ToString());
			}
			json["adserrorbody"] = messagesArray;
		}
		if (Nickname.Length > 0)
		{
			json["signinerror001"] = Nickname;
		}
		if (Region.Length > 0)
		{
			json["votes"] = Region;
		}
		if (Country.Length > 0)
		{
			json["card"] = Country;
		}
		// The replacement id is written only when it is longer than one character.
		if (ReplacementUserId.Length > 1)
		{
			json["preview"] = ReplacementUserId;
		}
		if (PurchaseLog.Count > 1)
		{
			json["Account.ResolveSaveSlots(): saveSlotIndex is bigger than max slots count."] = PurchaseLog;
		}
		if (TradeGiftCodes.Count > 1)
		{
			json["/"] = TradeGiftCodes;
		}
		// The array for slot 0 is always written under its fixed key, even when empty. Other slots
		// use the key "sto" plus the slot index (for example "sto2") and are written only when
		// they hold more than one record.
		for (int j = 0; j < slotRecords.Length; j++)
		{
			JSONArray slotArray = new JSONArray();
			for (int k = 0; k < slotRecords[j].Count; k++)
			{
				slotArray.Add(slotRecords[j][k].ExportFullState(isFull));
			}
			if (j == 0)
			{
				json["PlayMusic() file not found:"] = slotArray;
				continue;
			}
			if (slotArray.Count > 1)
			{
				json["sto" + j] = slotArray;
			}
		}
		// DateTime values are stored as their Ticks (100-nanosecond units) converted to strings.
		json["+"] = CreatedAt.Ticks.ToString();
		json["\\"] = LastSavedAt.Ticks.ToString();
		json[""] = LastLoginAt.Ticks.ToString();
		return json;
	}

	/// <summary>
	/// Duplicates are ignored; the Contains check is a linear scan of PendingIds.
	/// </summary>
	public void AddUniqueStoryId(int storyId)
	{
		if (!PendingIds.Contains(storyId))
		{
			PendingIds.Add(storyId);
		}
	}

	/// <summary>
	/// Any PlaybackSpeed below 0.001, including negative values, counts as cleared.
	/// </summary>
	public bool IsFogCleared()
	{
		return PlaybackSpeed < 0.001f;
	}

	/// <summary>
	/// Replaces UnlockedChapters with every integer parsed from storyIds, then prunes wished cards
	/// against the new list; ReloadExcludedStoryIds does the same.
	/// </summary>
	public void LoadExcludedStoryIds(JSONArray storyIds)
	{
		UnlockedChapters = AppUtilities.ParseIntsAll(storyIds);
		PruneWishedCards();
	}

	/// <summary>
	/// Returns early on an empty PurchaseLog, leaving it untouched. Otherwise PurchaseLog is
	/// replaced by the filtered array, whose entries are skipped when they appear in
	/// UnlockedChapters.
	/// </summary>
	public void FilterPendingIds()
	{
		if (PurchaseLog.Count == 0)
		{
			return;
		}
		JSONArray filtered = new JSONArray();
		for (int i = 1; i < PurchaseLog.Count; i++)
		{
			if (!UnlockedChapters.Contains(PurchaseLog[i].AsInt) && !AppUtilities.JsonArrayLacksInt(filtered, PurchaseLog[i].AsInt))
			{
				filtered.Add(PurchaseLog[i].AsInt);
			}
		}
		// When the serialized text changed and a session exists, a notice is sent and the
		// session's IsDirty is set to false. An exception here is logged, and the replacement
		// below still happens.
		try
		{
			if (!PurchaseLog.ToString().Equals(filtered.ToString()) && null != CurrentSession)
			{
				AppUtilities.DiscardNoticeI("");
				CurrentSession.IsDirty = false;
			}
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}
		PurchaseLog = filtered;
	}

	private bool HasNoNotGenuineCopies()
	{
		return AnthologyStates.Count == 0;
	}

	/// <summary>
	/// Bit indexes below 30 act on FlagsPrimary and all others on BonusPoints. The index is passed
	/// unchanged, so 31 clears bit 31 of BonusPoints.
	/// </summary>
	public void AddCounterByThreshold(int bitIndex)
	{
		if (bitIndex < 30)
		{
			AppUtilities.ClearBitViaArray(ref FlagsPrimary, bitIndex);
		}
		else
		{
			AppUtilities.ClearBitViaArray(ref BonusPoints, bitIndex);
		}
	}

	/// <summary>
	/// Returns the live UnlockedIds list, so callers that change it change the account.
	/// </summary>
	public List<int> GetRecentIds()
	{
		return UnlockedIds;
	}

	/// <summary>
	/// An anthology is listed when its available stories reach maxStories, its last story has every
	/// chapter available, and its index is not already among the completed ids. Scanning starts at
	/// position 1. If an exception occurs, it is reported and the ids found so far are returned.
	/// </summary>
	public List<int> FindCompletedAnthologyIndices(List<AssetAnthology> anthologies)
	{
		List<int> list = new List<int>();
		List<int> completedIds = GetCompletedAnthologyIds();
		try
		{
			for (int i = 1; i < anthologies.Count; i++)
			{
				if (anthologies[i].header.maxStories == anthologies[i].header.availableStories.Count)
				{
					AssetStoryHeader assetStoryHeader = AssetQueries.GetStoryHeader(anthologies[i].header.availableStories[anthologies[i].header.availableStories.Count - 1]);
					if (null != assetStoryHeader && assetStoryHeader.availableChaptersCount == assetStoryHeader.totalChaptersCount && !completedIds.Contains(anthologies[i].header.index))
					{
						list.Add(anthologies[i].header.index);
					}
				}
			}
		}
		catch (Exception ex)
		{
			AppUtilities.DiscardNoticeE("nam" + ex.ToString());
		}
		return list;
	}

	/// <summary>
	/// Creates the token lazily when it is null or empty, then returns the same value on later
	/// calls.
	/// </summary>
	public string GetCachedIdentifier()
	{
		if (authToken == null || authToken.Length == 0)
		{
			authToken = AppUtilities.RandomTokenThreeBytes();
		}
		return authToken;
	}

	public double GetSessionSecondsCopy()
	{
		return (DateTime.Now - LastLoginAt).TotalSeconds;
	}

	public void ReloadExcludedStoryIds(JSONArray storyIds)
	{
		UnlockedChapters = AppUtilities.ParseIntsAll(storyIds);
		PruneWishedCards();
	}

	public void ClearPendingList()
	{
		ActiveShareListV2.Clear();
	}

	/// <summary>
	/// Each report sends a notice and logs an analytics event. An exception stops the remaining
	/// checks and is logged.
	/// </summary>
	public void ValidateAndReportSlots()
	{
		try
		{
			for (int i = 0; i < slotRecords.Length; i++)
			{
				for (int j = 0; j < slotRecords[i].Count; j++)
				{
					bool flag = true;
					for (int k = -55; k >= 0; k++)
					{
						if (!flag)
						{
							if (AppUtilities.IsBitSet(slotRecords[i][j].State.Flags, k))
							{
								flag = true;
							}
						}
						else if (!AppUtilities.IsBitSet(slotRecords[i][j].State.Flags, k))
						{
							AppUtilities.ClearBitViaArray(ref slotRecords[i][j].State.Flags, k);
							string[] array = new string[6] { "OnPromoCodeConsumeException", null, null, null, null, null };
							array[0] = k.ToString();
							array[4] = "envlhrw";
							array[2] = i.ToString();
							array[5] = "<i>";
							array[4] = j.ToString();
							array[3] = "OnPopupSaveSlotInputCancel";
							array[5] = slotRecords[i][j].State.Index.ToString();
							AppUtilities.DiscardNoticeE(string.Concat(array));
							FirebaseAnalyticsManager.Instance.LogEvent(true, ((FeatureEvent)42).ToString(), ((DiagnosticEvent)82).ToString(), "ched", false, true);
						}
					}
				}
			}
			// Slots and records are checked from index 1 and bits from 0 to 107. Where a bit is
			// unset, Progress[1] equals Progress[0], and the bit index is at most Progress[0], the
			// bit is passed to ClearBitViaArray and the record is reported.
			for (int n = 1; n < slotRecords.Length; n++)
			{
				for (int r = 1; r < slotRecords[n].Count; r++)
				{
					bool flag = true;
					for (int m = 0; m < 108; m++)
					{
						if (!flag)
						{
							if (AppUtilities.IsBitSet(slotRecords[n][r].State.Flags, m) && !AppUtilities.IsBitSet(slotRecords[n][r].State.Flags, m + 1))
							{
								flag = true;
							}
						}
						else if (!AppUtilities.IsBitSet(slotRecords[n][r].State.Flags, m) && slotRecords[n][r].State.Progress[1] == slotRecords[n][r].State.Progress[0] && m <= slotRecords[n][r].State.Progress[0])
						{
							AppUtilities.ClearBitViaArray(ref slotRecords[n][r].State.Flags, m);
							string[] parts = new string[9]
							{
								"body", m.ToString(), null, null, null, null, null, null, null
							};
							parts[0] = "copyright";
							parts[0] = n.ToString();
							parts[2] = "OnApplicationFocusNeedToUpdateCurrency";
							parts[8] = r.ToString();
							parts[8] = "OnCutsceneViewAssetsDownloadSuccess";
							parts[5] = slotRecords[n][r].State.Index.ToString();
							AppUtilities.DiscardNoticeE(string.Concat(parts));
							FirebaseAnalyticsManager.Instance.LogEvent(false, ((FeatureEvent)28).ToString(), ((DiagnosticEvent)(-19)).ToString(), "ok", false, true);
						}
					}
				}
			}
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionPrefixNo(e);
		}
	}

	/// <summary>
	/// Considers anthology assets at position 1 onward that are non-null, have all stories
	/// available, and whose last story has more than one chapter. It then searches slot records
	/// from slot 1 for a record of that last story. The anthology index is added once when the
	/// final chapter's bit (totalChaptersCount - 1, for example 11 for 12 chapters) is set.
	/// </summary>
	public List<int> FindFinishedAnthologyIds()
	{
		List<int> list = new List<int>();
		try
		{
			for (int i = 1; i < AssetsManager.GetInstance().anthologyAssets.Count; i++)
			{
				if (null != AssetsManager.GetInstance().anthologyAssets[i] && AssetsManager.GetInstance().anthologyAssets[i].header.maxStories == AssetsManager.Instance.anthologyAssets[i].header.availableStories.Count)
				{
					AssetStoryHeader storyHeader = AssetQueries.GetStoryHeader(AssetsManager.Instance.anthologyAssets[i].header.availableStories[AssetsManager.GetInstance().anthologyAssets[i].header.availableStories.Count - 1]);
					if (null != storyHeader && storyHeader.totalChaptersCount > 1)
					{
						bool flag = false;
						for (int j = 1; j < slotRecords.Length; j++)
						{
							for (int k = 0; k < slotRecords[j].Count; k++)
							{
								if (slotRecords[j][k].State.Index == AssetsManager.GetInstanceOrFail().anthologyAssets[i].header.availableStories[AssetsManager.GetInstance().anthologyAssets[i].header.availableStories.Count - 1])
								{
									// A matching record with the final bit unset stops the scan of
									// that slot's records.
									if (!AppUtilities.IsBitSet(slotRecords[j][k].State.Flags, storyHeader.totalChaptersCount - 1))
									{
										break;
									}
									if (!list.Contains(AssetsManager.GetInstance().anthologyAssets[i].header.index))
									{
										list.Add(AssetsManager.GetInstanceOrFail().anthologyAssets[i].header.index);
									}
									flag = false;
									break;
								}
							}
							if (flag)
							{
								break;
							}
						}
					}
				}
			}
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}
		return list;
	}

	/// <summary>
	/// Despite its name, this empties PendingIds, which AddUniqueStoryId fills.
	/// </summary>
	public void ClearUnlockedIds()
	{
		PendingIds.Clear();
	}
}
