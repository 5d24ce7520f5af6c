/*
 * Serializes the account to JSON and maintains the account's story and anthology lists.
 * BuildSaveData walks the account's fields, slot records and anthology states into one JSONObject,
 * and it also writes a few settings to PlayerPrefs each time it runs. SaveProgress dispatches the
 * save event and then writes the full export to a persistent text file. RefreshAnthologyQueues
 * empties the shared anthology lists through ClearAnthologyQueues and rebuilds them from the
 * ranked entries and the saved story states. The remaining helpers update recent-story lists,
 * check saved flags and split story ids arithmetically.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public partial class Account
{
	/// <summary>
	/// A fullExport of true adds the locale and the four alert lists, and passes the flag to every
	/// anthology state and slot record export; a false value instead copies anthology avatar data
	/// into story saves first. Most optional keys are written only when their value differs from
	/// the default tested here: Notifications and LoadVersion are skipped at 1, the other numbers
	/// at 0, and strings and lists when empty.
	/// </summary>
	private JSONObject BuildSaveData(bool fullExport)
	{
		JSONObject result = new JSONObject();
		// These four values go only to PlayerPrefs and never into the returned JSON; they are
		// written on every call, whatever fullExport is.
		PlayerPrefs.SetFloat("svol", this.PlaybackSpeed);
		PlayerPrefs.SetFloat("sfxvol", this.ScrollOffset);
		PlayerPrefs.SetInt("lsc", this.LastSaveCounter);
		PlayerPrefs.SetInt("inu", this.IntroNumber);
		PlayerPrefs.Save();
		if (this.AvatarUrl.Length > 0)
		{
			result["luwid"] = this.AvatarUrl;
		}
		if (this.Notifications != 1)
		{
			result["not"] = this.Notifications.ToString();
		}
		if (this.LoadVersion != 1)
		{
			result["soci"] = this.LoadVersion.ToString();
		}
		if (this.ChapterIndex != 0)
		{
			result["sim"] = this.ChapterIndex.ToString();
		}
		// Theme and mode are always written, even at zero, and the mode is also mirrored into
		// PlayerPrefs under the same key.
		result["ltt"] = ((int)this.CurrentTheme).ToString();
		result["ltwt"] = ((int)this.CurrentMode).ToString();
		PlayerPrefs.SetInt("ltwt", (int)this.CurrentMode);
		PlayerPrefs.Save();
		if (this.FirstDayStreak != 0)
		{
			result["fdst"] = this.FirstDayStreak.ToString();
		}
		if (this.LoyaltyPoints != 0)
		{
			result["sac"] = this.LoyaltyPoints.ToString();
		}
		if (this.FlagsPrimary != 0)
		{
			result["tbits"] = this.FlagsPrimary.ToString();
		}
		if (this.BonusPoints != 0)
		{
			result["tbits2"] = this.BonusPoints.ToString();
		}
		if (this.CurrentUser != 0)
		{
			result["gmmd"] = ((int)this.CurrentUser).ToString();
		}
		if (this.CoinCount != 0)
		{
			result["hqb"] = this.CoinCount.ToString();
		}
		if (this.InAppCount != 0)
		{
			result["iac"] = this.InAppCount.ToString();
		}
		if (this.ChapterScore != 0)
		{
			result["chs"] = this.ChapterScore.ToString();
		}
		if (this.ChapterCount != 0)
		{
			result["chc"] = this.ChapterCount.ToString();
		}
		// The whole "ans" block, including the avatar sync below, runs only when
		// HasNoNotGenuineCopies returns false.
		if (!this.HasNoNotGenuineCopies())
		{
			int offloadedComponentCount = 0;
			JSONArray anthologyStatesJson = new JSONArray();
			for (int i = 0; i < this.AnthologyStates.Count; i++)
			{
				// On a non-full export, an anthology that has avatar components and whose asset
				// has a first story index of 0 or more pushes its labels and pack ids into that
				// story's save, so the story save is changed as a side effect of building the
				// JSON.
				if (!fullExport && this.AnthologyStates[i].AvatarComponents.Count > 0 && AssetQueries.GetFirstAnthologyStoryIndex(this.AnthologyStates[i].AssetIndex) >= 0)
				{
					SaveStateSync saveState = this.GetStorySave(AssetQueries.GetFirstAnthologyStoryIndex(this.AnthologyStates[i].AssetIndex), 0);
					if (saveState != null)
					{
						// When the anthology's SecondaryIndex no longer matches the save's state
						// index, it is updated and sync level A is reset to 0. Saves at sync level
						// 0 add their label count to the total logged after the loop.
						if (this.AnthologyStates[i].SecondaryIndex != saveState.State.Index)
						{
							this.AnthologyStates[i].SecondaryIndex = saveState.State.Index;
							saveState.State.SetSyncLevelA(0);
						}
						saveState.Extra.Labels = new List<string>(this.AnthologyStates[i].AvatarComponents);
						saveState.Extra.Ids = new List<int>(this.AnthologyStates[i].AvatarPackIds);
						if (saveState.State.GetSyncLevelA() == 0)
						{
							offloadedComponentCount += saveState.Extra.Labels.Count;
						}
					}
				}
				// Every anthology state is serialized, whether or not the sync branch above ran
				// for it.
				anthologyStatesJson.Add(this.AnthologyStates[i].ToJson(fullExport));
			}
			result["ans"] = anthologyStatesJson;
			if (!fullExport)
			{
				AppUtilities.DiscardNoticeB("NEWSAVE: Using new save system.");
				AppUtilities.DiscardNoticeB("NEWSAVE: Account.ToJSONObject(), anthologies offloaded total components a->s:" + offloadedComponentCount.ToString());
			}
		}
		result["uid"] = this.Email;
		if (fullExport)
		{
			result["psk"] = this.CurrentLocale;
			// If serializing an alert throws, the exception is logged and the export continues
			// without the rest. For example, a failure in the dismissed list leaves "tmd" set but
			// "tmdp" missing.
			try
			{
				JSONObject activeAlertsJson = new JSONObject();
				JSONArray pendingAlertsJson = new JSONArray();
				// Each alert becomes an object with the same four keys; pending and read alerts go
				// under "tmd", dismissed and expired alerts under "tmdp".
				for (int j = 0; j < this.PendingAlerts.Count; j++)
				{
					JSONObject alertJson = new JSONObject();
					alertJson.Add("per", this.PendingAlerts[j].RetryCount);
					alertJson.Add("nam", this.PendingAlerts[j].FirstPart);
					alertJson.Add("lck", this.PendingAlerts[j].ErrorCount);
					alertJson.Add("spr", this.PendingAlerts[j].SecondPart);
					pendingAlertsJson.Add(alertJson);
				}
				activeAlertsJson.Add("tm", pendingAlertsJson);
				JSONArray readAlertsJson = new JSONArray();
				for (int k = 0; k < this.ReadAlerts.Count; k++)
				{
					JSONObject alertJson = new JSONObject();
					alertJson.Add("per", this.ReadAlerts[k].RetryCount);
					alertJson.Add("nam", this.ReadAlerts[k].FirstPart);
					alertJson.Add("lck", this.ReadAlerts[k].ErrorCount);
					alertJson.Add("spr", this.ReadAlerts[k].SecondPart);
					readAlertsJson.Add(alertJson);
				}
				activeAlertsJson.Add("tmo", readAlertsJson);
				result["tmd"] = activeAlertsJson;
				JSONObject closedAlertsJson = new JSONObject();
				JSONArray dismissedAlertsJson = new JSONArray();
				for (int l = 0; l < this.DismissedAlerts.Count; l++)
				{
					JSONObject alertJson = new JSONObject();
					alertJson.Add("per", this.DismissedAlerts[l].RetryCount);
					alertJson.Add("nam", this.DismissedAlerts[l].FirstPart);
					alertJson.Add("lck", this.DismissedAlerts[l].ErrorCount);
					alertJson.Add("spr", this.DismissedAlerts[l].SecondPart);
					dismissedAlertsJson.Add(alertJson);
				}
				closedAlertsJson.Add("tmp", dismissedAlertsJson);
				JSONArray expiredAlertsJson = new JSONArray();
				for (int m = 0; m < this.ExpiredAlerts.Count; m++)
				{
					JSONObject alertJson = new JSONObject();
					alertJson.Add("per", this.ExpiredAlerts[m].RetryCount);
					alertJson.Add("nam", this.ExpiredAlerts[m].FirstPart);
					alertJson.Add("lck", this.ExpiredAlerts[m].ErrorCount);
					alertJson.Add("spr", this.ExpiredAlerts[m].SecondPart);
					expiredAlertsJson.Add(alertJson);
				}
				closedAlertsJson.Add("tmop", expiredAlertsJson);
				result["tmdp"] = closedAlertsJson;
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
		// The device id, the cached identifier and the three active slot numbers are written on
		// every call, in both modes.
		result["did"] = AppUtilities.DeviceIdOrGeneratedA();
		result["oid"] = this.GetCachedIdentifier();
		result["acts"] = this.ActiveSlot.ToString();
		result["actsh"] = this.ActiveShareSlot.ToString();
		result["actant"] = this.ActiveAnthologySlot.ToString();
		// Each id list is written only when it is non-empty. Elements are converted to strings,
		// except FavoriteShareIds, which are added as they are.
		if (this.ActiveShareList.Count > 0)
		{
			JSONArray shareListJson = new JSONArray();
			for (int n = 0; n < this.ActiveShareList.Count; n++)
			{
				shareListJson.Add(this.ActiveShareList[n].ToString());
			}
			result["actshl"] = shareListJson;
		}
		if (this.ActiveShareListV2.Count > 0)
		{
			JSONArray shareListV2Json = new JSONArray();
			for (int shareIndex = 0; shareIndex < this.ActiveShareListV2.Count; shareIndex++)
			{
				shareListV2Json.Add(this.ActiveShareListV2[shareIndex].ToString());
			}
			result["actshlv2"] = shareListV2Json;
		}
		if (this.PendingIds.Count > 0)
		{
			JSONArray pendingIdsJson = new JSONArray();
			for (int pendingIndex = 0; pendingIndex < this.PendingIds.Count; pendingIndex++)
			{
				pendingIdsJson.Add(this.PendingIds[pendingIndex].ToString());
			}
			result["sraogv2"] = pendingIdsJson;
		}
		if (this.FavoriteIds.Count > 0)
		{
			JSONArray favoriteIdsJson = new JSONArray();
			for (int favoriteIndex = 0; favoriteIndex < this.FavoriteIds.Count; favoriteIndex++)
			{
				favoriteIdsJson.Add(this.FavoriteIds[favoriteIndex].ToString());
			}
			result["fah"] = favoriteIdsJson;
		}
		if (this.FlaggedEntries.Count > 0)
		{
			JSONArray flaggedEntriesJson = new JSONArray();
			for (int flaggedIndex = 0; flaggedIndex < this.FlaggedEntries.Count; flaggedIndex++)
			{
				flaggedEntriesJson.Add(this.FlaggedEntries[flaggedIndex].ToString());
			}
			result["flehv2"] = flaggedEntriesJson;
		}
		if (this.FavoriteShareIds.Count > 0)
		{
			JSONArray favoriteShareIdsJson = new JSONArray();
			for (int favoriteShareIndex = 0; favoriteShareIndex < this.FavoriteShareIds.Count; favoriteShareIndex++)
			{
				favoriteShareIdsJson.Add(this.FavoriteShareIds[favoriteShareIndex]);
			}
			result["fsharv2"] = favoriteShareIdsJson;
		}
		if (this.Messages.Count > 0)
		{
			JSONArray messagesJson = new JSONArray();
			for (int messageIndex = 0; messageIndex < this.Messages.Count; messageIndex++)
			{
				messagesJson.Add(this.Messages[messageIndex].ToString());
			}
			result["usyncs"] = messagesJson;
		}
		if (this.Nickname.Length > 0)
		{
			result["usynach"] = this.Nickname;
		}
		if (this.Region.Length > 0)
		{
			result["usynachtk"] = this.Region;
		}
		if (this.Country.Length > 0)
		{
			result["lksuid"] = this.Country;
		}
		if (this.ReplacementUserId.Length > 0)
		{
			result["repsuid"] = this.ReplacementUserId;
		}
		if (this.PurchaseLog.Count > 0)
		{
			result["wshcds"] = this.PurchaseLog;
		}
		if (this.TradeGiftCodes.Count > 0)
		{
			result["tdgcds"] = this.TradeGiftCodes;
		}
		// Slot 0 is always written under "sto", even when empty. Later slots get a numbered key
		// only when they hold records, so a slot 2 with one record gives "sto2" and an empty slot
		// 1 gives no key.
		for (int slotIndex = 0; slotIndex < this.slotRecords.Length; slotIndex++)
		{
			JSONArray slotJson = new JSONArray();
			for (int recordIndex = 0; recordIndex < this.slotRecords[slotIndex].Count; recordIndex++)
			{
				slotJson.Add(this.slotRecords[slotIndex][recordIndex].ExportFullState(fullExport));
			}
			if (slotIndex == 0)
			{
				result["sto"] = slotJson;
			}
			else if (slotJson.Count > 0)
			{
				result["sto" + slotIndex.ToString()] = slotJson;
			}
		}
		// The three timestamps are stored as DateTime tick counts in string form.
		result["instd"] = this.CreatedAt.Ticks.ToString();
		result["ratd"] = this.LastSavedAt.Ticks.ToString();
		result["spppd"] = this.LastLoginAt.Ticks.ToString();
		return result;
	}

	/// <summary>
	/// Keeps two most-recent lists that move an existing id to the end, capped at 3 and 2 entries.
	/// For example, [5,9,7] plus 7 becomes [5,9,7], and [5,9,7] plus 4 drops the oldest and becomes
	/// [9,7,4].
	/// </summary>
	public void RecordRecentStory(int storyId)
	{
		if (this.ActiveShareList.Contains(storyId))
		{
			this.ActiveShareList.Remove(storyId);
		}
		if (this.ActiveShareList.Count >= 3)
		{
			this.ActiveShareList.RemoveAt(0);
		}
		this.ActiveShareList.Add(storyId);
		if (this.ActiveShareListV2.Contains(storyId))
		{
			this.ActiveShareListV2.Remove(storyId);
		}
		if (this.ActiveShareListV2.Count >= 2)
		{
			this.ActiveShareListV2.RemoveAt(0);
		}
		this.ActiveShareListV2.Add(storyId);
	}

	/// <summary>
	/// Returns the index of each anthology that is not in the finished list, has a record in some
	/// slot whose state index equals its first available story, and whose state does not have both
	/// slots unset. An exception is logged, and the ids gathered up to that point are returned.
	/// </summary>
	public List<int> GetPlayableAnthologyIds()
	{
		List<int> list = this.FindFinishedAnthologyIds();
		List<int> playableIds = new List<int>();
		try
		{
			for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++)
			{
				// Null asset entries are skipped, and so are anthologies already in the finished
				// list.
				if (null != AssetsManager.GetInstanceOrFail().anthologyAssets[i] && !list.Contains(AssetsManager.Instance.anthologyAssets[i].header.index))
				{
					bool flag = false;
					for (int j = 0; j < this.slotRecords.Length; j++)
					{
						// k starts at 1, so record 0 of each slot is never compared.
						for (int k = 1; k < this.slotRecords[j].Count; k++)
						{
							if (this.slotRecords[j][k].State.Index == AssetsManager.GetInstanceOrFail().anthologyAssets[i].header.availableStories[0])
							{
								if (this.slotRecords[j][k].State.AreBothSlotsUnset())
								{
									break;
								}
								// The Contains check keeps each anthology index from being added
								// twice when several slots hold a matching record.
								if (!playableIds.Contains(AssetsManager.Instance.anthologyAssets[i].header.index))
								{
									playableIds.Add(AssetsManager.GetInstance().anthologyAssets[i].header.index);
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
		catch (Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
		}
		return playableIds;
	}

	/// <summary>
	/// Muting sets BodyComponents to 1 and unmuting sets it to 0. Both mark the session dirty so
	/// the change is picked up, and with no current session the call does nothing.
	/// </summary>
	public void SetSoundMuted(bool muted)
	{
		if (muted)
		{
			if (this.CurrentSession != null)
			{
				this.CurrentSession.BodyComponents = 1;
				this.CurrentSession.IsDirty = true;
			}
		}
		else if (this.CurrentSession != null)
		{
			this.CurrentSession.BodyComponents = 0;
			this.CurrentSession.IsDirty = true;
		}
	}

	/// <summary>
	/// Integer division keeps only the millions and up. For example, 3004005 gives 3.
	/// </summary>
	public static int ExtractAnthologyId(int storyId)
	{
		return storyId / 1000000;
	}

	/// <summary>
	/// Returns true only when no slot record from index 1 on has any of bits 1 to 69 set in its
	/// Flags. Bit 0 and record 0 are not checked, and an exception is logged and counts as a failed
	/// check.
	/// </summary>
	public bool ValidateStoryData()
	{
		try
		{
			for (int i = 0; i < this.slotRecords.Length; i++)
			{
				for (int j = 1; j < this.slotRecords[i].Count; j++)
				{
					for (int k = 1; k < 70; k++)
					{
						if (AppUtilities.IsBitSet(this.slotRecords[i][j].State.Flags, k))
						{
							return false;
						}
					}
				}
			}
			return true;
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionViaInternal(ex);
			return false;
		}
	}

	/// <summary>
	/// Always reports unlocked.
	/// </summary>
	public bool IsPurchaseLocked()
	{
		return false;
	}

	/// <summary>
	/// A negative ActiveSlot is logged and yields null; otherwise the lookup goes to GetStorySave2
	/// with the default index of -1.
	/// </summary>
	public SaveStateSync GetActiveStory2(int index = -1)
	{
		if (this.ActiveSlot < 0)
		{
			AppUtilities.DiscardNoticeJ("Error. GetActiveStory(), activeStory is negative.");
			return null;
		}
		return this.GetStorySave2(this.ActiveSlot, index);
	}

	/// <summary>
	/// Zeroes the view index and placeholder limit on every anthology state. RefreshAnthologyQueues
	/// later compares these limits when it builds neverFinishedAnthologies and UnlockedIds.
	/// </summary>
	public void ResetStoryCounters()
	{
		for (int i = 0; i < this.AnthologyStates.Count; i++)
		{
			this.AnthologyStates[i].ViewIndex = 0;
			this.AnthologyStates[i].PlaceholderLimit = 0;
		}
	}

	/// <summary>
	/// The event is dispatched before the file is written. The save is always a full export, so
	/// alerts and locale are included and the avatar sync branch in BuildSaveData does not run.
	/// </summary>
	public void SaveProgress()
	{
		EventDispatcher.Instance.Dispatch(Account.AccountSaveEvent, 0f);
		TextFileHelper.WritePersistentTextFile(this.BuildSaveData(true).ToString(), Account.AccountFileName);
	}

	/// <summary>
	/// Linear search by AssetIndex; a missing entry gets a new default state appended, so repeated
	/// calls with the same index return the same object.
	/// </summary>
	public SaveSlotData GetOrAddStory(int assetIndex)
	{
		for (int i = 0; i < this.AnthologyStates.Count; i++)
		{
			if (this.AnthologyStates[i].AssetIndex == assetIndex)
			{
				return this.AnthologyStates[i];
			}
		}
		SaveSlotData saveSlotData = new SaveSlotData();
		saveSlotData.AssetIndex = assetIndex;
		this.AnthologyStates.Add(saveSlotData);
		return saveSlotData;
	}

	/// <summary>
	/// Keeps the last five digits. For example, 3004005 gives 4005.
	/// </summary>
	public static int GetLocalStoryId(int storyId)
	{
		return storyId % 100000;
	}

	/// <summary>
	/// For example, 40 gives 4. A negative id gives a negative or zero result, because the C#
	/// remainder takes the sign of the dividend.
	/// </summary>
	public static int GetSlotIndex(int storyId)
	{
		return storyId % 18;
	}

	/// <summary>
	/// Counts every occurrence of storyId in FavoriteIds, duplicates included, and allows a replay
	/// while that count is below ItemCount. For example, with ItemCount 2 and the id listed once, 1
	/// &lt; 2 returns true; a null anthology returns false.
	/// </summary>
	public bool CanReplayStory(int storyId, AnthologyDescriptor anthology)
	{
		if (anthology == null)
		{
			return false;
		}
		int listedCount = 0;
		for (int i = 0; i < this.FavoriteIds.Count; i++)
		{
			if (this.FavoriteIds[i] == storyId)
			{
				listedCount++;
			}
		}
		return listedCount < anthology.ItemCount;
	}

	/// <summary>
	/// CompletedChapters is replaced before UpdateWishedCards runs, so the wished cards are derived
	/// from the newly parsed list.
	/// </summary>
	public void ImportAccountData(JSONArray data)
	{
		this.CompletedChapters = AppUtilities.ParseIntsAll(data);
		this.UpdateWishedCards();
	}

	/// <summary>
	/// Only 24-character identifiers are masked: indices 0 to 3 and 20 to 23 are kept and the 16 in
	/// between become '.'. Any other length returns "not_available". A null identifier throws on
	/// Length, is logged, and also returns "not_available".
	/// </summary>
	public string MaskIdentifier(string identifier)
	{
		try
		{
			if (identifier.Length == 24)
			{
				char[] array = new char[identifier.Length];
				for (int i = 0; i < identifier.Length; i++)
				{
					if (i < 4 || i > 19)
					{
						array[i] = identifier[i];
					}
					else
					{
						array[i] = '.';
					}
				}
				return new string(array);
			}
			return "not_available";
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
		}
		return "not_available";
	}

	/// <summary>
	/// Acts only while IsSwitchingUser is set. It moves the current session to PreviousSession and
	/// clears the flag, so a second call does nothing.
	/// </summary>
	public void RestorePreviousStory()
	{
		if (this.IsSwitchingUser)
		{
			this.PreviousSession = this.CurrentSession;
			this.CurrentSession = null;
			this.IsSwitchingUser = false;
		}
	}

	/// <summary>
	/// Rebuilds every anthology list from scratch. It first pushes PendingIds and the highest
	/// anthology index to the loader and applies view-hit corrections, then fetches the ranked
	/// entries and clears the lists. It marks each eligible entry pending and links those whose
	/// saved progress is at the story maximum, sorts the unlinked ones into released, finished,
	/// unlocked or read, and finally builds the recommended and queue lists.
	/// </summary>
	public void RefreshAnthologyQueues(List<AssetAnthology> anthologies)
	{
		// Starts at 1, so an empty list or one whose indices are all 1 or less still passes 1.
		int highestIndex = 1;
		for (int i = 0; i < anthologies.Count; i++)
		{
			if (anthologies[i].header.index > highestIndex)
			{
				highestIndex = anthologies[i].header.index;
			}
		}
		JsonRecordLoader.PropagateFourthSelection(this.PendingIds, this.GetCompletedAnthologyIds(anthologies), highestIndex);
		for (int j = 0; j < this.AnthologyStates.Count; j++)
		{
			AnthologyDescriptor descriptor = JsonRecordLoader.FindEntryByIdF(this.AnthologyStates[j].AssetIndex);
			if (descriptor != null)
			{
				descriptor.CorrectScoreByViewHitsA(this.AnthologyStates[j].ViewIndex);
			}
		}
		List<AnthologyDescriptor> listOfDecodedSchedules = JsonRecordLoader.GetRankedEntriesE();
		// Clearing happens after the ranked entries are fetched and before both classification
		// passes, so no entries from an earlier call carry over.
		this.ClearAnthologyQueues();
		for (int k = 0; k < listOfDecodedSchedules.Count; k++)
		{
			if (!listOfDecodedSchedules[k].IsEligible)
			{
				AppUtilities.DiscardNoticeB("Anthology not ready to be played:" + listOfDecodedSchedules[k].AnthologyIndex.ToString());
			}
			else
			{
				SaveSlotData anthologyState = this.FindAnthologyState(listOfDecodedSchedules[k].AnthologyIndex);
				this.pendingAnthologies.Add(listOfDecodedSchedules[k].AnthologyIndex);
				for (int l = 0; l < anthologies.Count; l++)
				{
					if (anthologies[l].header.index == listOfDecodedSchedules[k].AnthologyIndex)
					{
						// A missing anthology state, or progress short of the story maximum,
						// leaves the entry unlinked but still in pendingAnthologies.
						if (anthologyState == null || !anthologies[l].header.IsStoryCountAtMaximum(anthologyState.ReadProgress(-1)))
						{
							break;
						}
						this.LinkedIds.Add(listOfDecodedSchedules[k].AnthologyIndex);
						break;
					}
				}
			}
		}
		for (int m = 0; m < listOfDecodedSchedules.Count; m++)
		{
			if (!listOfDecodedSchedules[m].IsEligible)
			{
				AppUtilities.DiscardNoticeB("Anthology not ready to be played:" + listOfDecodedSchedules[m].AnthologyIndex.ToString());
			}
			else
			{
				SaveSlotData anthologyState2 = this.FindAnthologyState(listOfDecodedSchedules[m].AnthologyIndex);
				for (int n = 0; n < anthologies.Count; n++)
				{
					if (anthologies[n].header.index == listOfDecodedSchedules[m].AnthologyIndex)
					{
						// Linked anthologies were handled in the first pass and skip this
						// classification.
						if (this.LinkedIds.Contains(listOfDecodedSchedules[m].AnthologyIndex))
						{
							break;
						}
						// The save of the first available story decides the class. If it is
						// missing, or has both slots unset, the anthology goes to unlockedStories
						// or readStories by HasPrimaryFilterMatch and also to FinishedAnthologies;
						// otherwise it is released.
						SaveStateSync saveState = this.GetStorySave(anthologies[n].header.availableStories[0], -1);
						if (saveState != null)
						{
							if (!saveState.State.AreBothSlotsUnset())
							{
								bool storyAtEnd = false;
								try
								{
									// ReadProgress(-1) is used as an index into availableStories,
									// so it is checked against the count first. The story counts
									// as at its end when both progress values match and reach the
									// last chapter, or when the header lists no chapters. For
									// example, with 5 chapters and progress 4 and 4, 4 >= 4 gives
									// true.
									if (anthologyState2 != null && anthologyState2.ReadProgress(-1) < anthologies[n].header.availableStories.Count)
									{
										SaveStateSync saveState2 = this.GetStorySave(anthologies[n].header.availableStories[anthologyState2.ReadProgress(-1)], -1);
										if (saveState2 != null)
										{
											AssetStoryHeader assetStoryHeader = AssetQueries.GetStoryHeader(anthologies[n].header.availableStories[anthologyState2.ReadProgress(-1)]);
											if ((null != assetStoryHeader && saveState2.State.Progress[0] == saveState2.State.Progress[1] && saveState2.State.Progress[0] >= assetStoryHeader.availableChaptersCount - 1) || assetStoryHeader.availableChaptersCount == 0)
											{
												storyAtEnd = true;
											}
										}
									}
								}
								catch (Exception ex)
								{
									AppUtilities.DiscardNoticeJ("Account.SRAInitialize(), exception:" + ex.ToString());
								}
								// Released anthologies stay out of pendingStories only when their
								// current story is at its end. If the check above throws, storyAtEnd
								// stays false and the anthology is kept pending.
								if (!storyAtEnd)
								{
									this.pendingStories.Add(listOfDecodedSchedules[m].AnthologyIndex);
								}
								this.ReleasedAnthologies.Add(listOfDecodedSchedules[m].AnthologyIndex);
							}
							else
							{
								if (listOfDecodedSchedules[m].HasPrimaryFilterMatch)
								{
									this.unlockedStories.Add(listOfDecodedSchedules[m].AnthologyIndex);
								}
								else
								{
									this.readStories.Add(listOfDecodedSchedules[m].AnthologyIndex);
								}
								this.FinishedAnthologies.Add(listOfDecodedSchedules[m].AnthologyIndex);
							}
							break;
						}
						if (listOfDecodedSchedules[m].HasPrimaryFilterMatch)
						{
							this.unlockedStories.Add(listOfDecodedSchedules[m].AnthologyIndex);
						}
						else
						{
							this.readStories.Add(listOfDecodedSchedules[m].AnthologyIndex);
						}
						this.FinishedAnthologies.Add(listOfDecodedSchedules[m].AnthologyIndex);
						break;
					}
				}
			}
		}
		// Only ids with a saved state and not already in neverFinishedAnthologies are candidates;
		// a pending id without a state is never added.
		for (int pass = 0; pass < this.pendingStories.Count; pass++)
		{
			int highestLimit = -1;
			int bestAnthologyId = -1;
			for (int candidateIndex = 0; candidateIndex < this.pendingStories.Count; candidateIndex++)
			{
				SaveSlotData candidateState = this.FindAnthologyState(this.pendingStories[candidateIndex]);
				if (candidateState != null && candidateState.PlaceholderLimit > highestLimit && !this.neverFinishedAnthologies.Contains(this.pendingStories[candidateIndex]))
				{
					highestLimit = candidateState.PlaceholderLimit;
					bestAnthologyId = this.pendingStories[candidateIndex];
				}
				if (bestAnthologyId > -1 && !this.neverFinishedAnthologies.Contains(bestAnthologyId))
				{
					this.neverFinishedAnthologies.Add(bestAnthologyId);
				}
			}
		}
		// The same selection runs over LinkedIds into UnlockedIds, again skipping ids without a
		// saved state.
		for (int pass = 0; pass < this.LinkedIds.Count; pass++)
		{
			int highestLimit = -1;
			int bestAnthologyId = -1;
			for (int candidateIndex = 0; candidateIndex < this.LinkedIds.Count; candidateIndex++)
			{
				SaveSlotData candidateState = this.FindAnthologyState(this.LinkedIds[candidateIndex]);
				if (candidateState != null && candidateState.PlaceholderLimit > highestLimit && !this.UnlockedIds.Contains(this.LinkedIds[candidateIndex]))
				{
					highestLimit = candidateState.PlaceholderLimit;
					bestAnthologyId = this.LinkedIds[candidateIndex];
				}
				if (bestAnthologyId > -1 && !this.UnlockedIds.Contains(bestAnthologyId))
				{
					this.UnlockedIds.Add(bestAnthologyId);
				}
			}
		}
		// These two builders run only after every list above has been rebuilt for this call.
		this.BuildRecommendedStories();
		this.BuildStoryQueue();
		// A shuffle has something to deal only while the queue holds more than one story.
		this.IsEnabled = this.hiddenAnthologies.Count > 1;
	}

	/// <summary>
	/// Empties all thirteen anthology lists that RefreshAnthologyQueues fills, including the
	/// shuffle queue behind IsEnabled.
	/// </summary>
	public void ClearAnthologyQueues()
	{
		this.pendingAnthologies.Clear();
		this.pendingStories.Clear();
		this.ReleasedAnthologies.Clear();
		this.neverFinishedAnthologies.Clear();
		this.LinkedIds.Clear();
		this.UnlockedIds.Clear();
		this.FinishedAnthologies.Clear();
		this.unlockedStories.Clear();
		this.readStories.Clear();
		this.seenAnthologies.Clear();
		this.bookmarkedAnthologies.Clear();
		this.hiddenAnthologies.Clear();
		this.archivedAnthologies.Clear();
	}

	/// <summary>
	/// Builds the key as "s", the story, "c" and the chapter, so story 12 with chapter 3 gives
	/// "s12c3". Only the first matching entry is removed, and the call does nothing when there is
	/// no match.
	/// </summary>
	public void RemoveChapterKey(int storyIndex, int chapterIndex)
	{
		string item = string.Concat(new string[]
		{
			"s",
			storyIndex.ToString(),
			"c",
			chapterIndex.ToString()
		});
		for (int i = 0; i < this.BlockedKeys.Count; i++)
		{
			if (this.BlockedKeys[i].Equals(item))
			{
				this.BlockedKeys.RemoveAt(i);
				return;
			}
		}
	}
}
