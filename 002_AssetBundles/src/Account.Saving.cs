using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public partial class Account
{
	private JSONObject BuildSaveData(bool fullExport)
	{
		JSONObject result = new JSONObject();
		// These preferences are written on every build, including partial exports, before any JSON
		// is made.
		PlayerPrefs.SetFloat("svol", this.PlaybackSpeed);
		PlayerPrefs.SetFloat("sfxvol", this.ScrollOffset);
		PlayerPrefs.SetInt("lsc", this.LastSaveCounter);
		PlayerPrefs.SetInt("inu", this.IntroNumber);
		PlayerPrefs.Save();
		if (this.AvatarUrl.Length > 0)
		{
			result["luwid"] = this.AvatarUrl;
		}
		// Keys equal to their default (1 here and for "soci", 0 for the counters below) are
		// omitted. A loader must read a missing key as that default.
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
		if (!this.HasNoNotGenuineCopies())
		{
			int num = 0;
			JSONArray jsonarray = new JSONArray();
			for (int i = 0; i < this.AnthologyStates.Count; i++)
			{
				// In a partial export, avatar data moves from the anthology state into the save of
				// its first story. When the tracked story index has changed, the status of that
				// save is reset.
				if (!fullExport && this.AnthologyStates[i].AvatarComponents.Count > 0 && AssetQueries.GetFirstAnthologyStoryIndex(this.AnthologyStates[i].AssetIndex) >= 0)
				{
					SaveStateSync saveState = this.GetStorySave(AssetQueries.GetFirstAnthologyStoryIndex(this.AnthologyStates[i].AssetIndex), 0);
					if (saveState != null)
					{
						if (this.AnthologyStates[i].SecondaryIndex != saveState.State.Index)
						{
							this.AnthologyStates[i].SecondaryIndex = saveState.State.Index;
							saveState.State.SetSyncLevelA(0);
						}
						saveState.Extra.Labels = new List<string>(this.AnthologyStates[i].AvatarComponents);
						saveState.Extra.Ids = new List<int>(this.AnthologyStates[i].AvatarPackIds);
						// Only saves with status 0 add to the logged count.
						if (saveState.State.GetSyncLevelA() == 0)
						{
							num += saveState.Extra.Labels.Count;
						}
					}
				}
				jsonarray.Add(this.AnthologyStates[i].ToJson(fullExport));
			}
			result["ans"] = jsonarray;
			if (!fullExport)
			{
				AppUtilities.DiscardNoticeB("NEWSAVE: Using new save system.");
				AppUtilities.DiscardNoticeB("NEWSAVE: Account.ToJSONObject(), anthologies offloaded total components a->s:" + num.ToString());
			}
		}
		result["uid"] = this.Email;
		if (fullExport)
		{
			result["psk"] = this.CurrentLocale;
			// A failure here is only logged. "tmd" may already be set while "tmdp" is missing, and
			// the keys that follow are still written.
			try
			{
				JSONObject jsonobject = new JSONObject();
				JSONArray jsonarray2 = new JSONArray();
				for (int j = 0; j < this.PendingAlerts.Count; j++)
				{
					JSONObject @object = new JSONObject();
					@object.Add("per", this.PendingAlerts[j].RetryCount);
					@object.Add("nam", this.PendingAlerts[j].FirstPart);
					@object.Add("lck", this.PendingAlerts[j].ErrorCount);
					@object.Add("spr", this.PendingAlerts[j].SecondPart);
					jsonarray2.Add(@object);
				}
				jsonobject.Add("tm", jsonarray2);
				JSONArray jsonarray3 = new JSONArray();
				for (int k = 0; k < this.ReadAlerts.Count; k++)
				{
					JSONObject object2 = new JSONObject();
					object2.Add("per", this.ReadAlerts[k].RetryCount);
					object2.Add("nam", this.ReadAlerts[k].FirstPart);
					object2.Add("lck", this.ReadAlerts[k].ErrorCount);
					object2.Add("spr", this.ReadAlerts[k].SecondPart);
					jsonarray3.Add(object2);
				}
				jsonobject.Add("tmo", jsonarray3);
				result["tmd"] = jsonobject;
				JSONObject jsonobject2 = new JSONObject();
				JSONArray jsonarray4 = new JSONArray();
				for (int l = 0; l < this.DismissedAlerts.Count; l++)
				{
					JSONObject object3 = new JSONObject();
					object3.Add("per", this.DismissedAlerts[l].RetryCount);
					object3.Add("nam", this.DismissedAlerts[l].FirstPart);
					object3.Add("lck", this.DismissedAlerts[l].ErrorCount);
					object3.Add("spr", this.DismissedAlerts[l].SecondPart);
					jsonarray4.Add(object3);
				}
				jsonobject2.Add("tmp", jsonarray4);
				JSONArray jsonarray5 = new JSONArray();
				for (int m = 0; m < this.ExpiredAlerts.Count; m++)
				{
					JSONObject object4 = new JSONObject();
					object4.Add("per", this.ExpiredAlerts[m].RetryCount);
					object4.Add("nam", this.ExpiredAlerts[m].FirstPart);
					object4.Add("lck", this.ExpiredAlerts[m].ErrorCount);
					object4.Add("spr", this.ExpiredAlerts[m].SecondPart);
					jsonarray5.Add(object4);
				}
				jsonobject2.Add("tmop", jsonarray5);
				result["tmdp"] = jsonobject2;
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
		}
		result["did"] = AppUtilities.DeviceIdOrGeneratedA();
		result["oid"] = this.GetCachedIdentifier();
		result["acts"] = this.ActiveSlot.ToString();
		result["actsh"] = this.ActiveShareSlot.ToString();
		result["actant"] = this.ActiveAnthologySlot.ToString();
		if (this.ActiveShareList.Count > 0)
		{
			JSONArray jsonarray6 = new JSONArray();
			for (int n = 0; n < this.ActiveShareList.Count; n++)
			{
				jsonarray6.Add(this.ActiveShareList[n].ToString());
			}
			result["actshl"] = jsonarray6;
		}
		if (this.ActiveShareListV2.Count > 0)
		{
			JSONArray jsonarray7 = new JSONArray();
			for (int num2 = 0; num2 < this.ActiveShareListV2.Count; num2++)
			{
				jsonarray7.Add(this.ActiveShareListV2[num2].ToString());
			}
			result["actshlv2"] = jsonarray7;
		}
		if (this.PendingIds.Count > 0)
		{
			JSONArray jsonarray8 = new JSONArray();
			for (int num3 = 0; num3 < this.PendingIds.Count; num3++)
			{
				jsonarray8.Add(this.PendingIds[num3].ToString());
			}
			result["sraogv2"] = jsonarray8;
		}
		if (this.FavoriteIds.Count > 0)
		{
			JSONArray jsonarray9 = new JSONArray();
			for (int num4 = 0; num4 < this.FavoriteIds.Count; num4++)
			{
				jsonarray9.Add(this.FavoriteIds[num4].ToString());
			}
			result["fah"] = jsonarray9;
		}
		if (this.FlaggedEntries.Count > 0)
		{
			JSONArray jsonarray10 = new JSONArray();
			for (int num5 = 0; num5 < this.FlaggedEntries.Count; num5++)
			{
				jsonarray10.Add(this.FlaggedEntries[num5].ToString());
			}
			result["flehv2"] = jsonarray10;
		}
		if (this.FavoriteShareIds.Count > 0)
		{
			JSONArray jsonarray11 = new JSONArray();
			for (int num6 = 0; num6 < this.FavoriteShareIds.Count; num6++)
			{
				jsonarray11.Add(this.FavoriteShareIds[num6]);
			}
			result["fsharv2"] = jsonarray11;
		}
		if (this.Messages.Count > 0)
		{
			JSONArray jsonarray12 = new JSONArray();
			for (int num7 = 0; num7 < this.Messages.Count; num7++)
			{
				jsonarray12.Add(this.Messages[num7].ToString());
			}
			result["usyncs"] = jsonarray12;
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
		for (int num8 = 0; num8 < this.slotRecords.Length; num8++)
		{
			JSONArray jsonarray13 = new JSONArray();
			for (int num9 = 0; num9 < this.slotRecords[num8].Count; num9++)
			{
				jsonarray13.Add(this.slotRecords[num8][num9].ExportFullState(fullExport));
			}
			// Slot 0 is always written, even when empty. Other slots get "sto" plus their index
			// only when they have entries.
			if (num8 == 0)
			{
				result["sto"] = jsonarray13;
			}
			else if (jsonarray13.Count > 0)
			{
				result["sto" + num8.ToString()] = jsonarray13;
			}
		}
		// Dates are stored as tick counts in strings.
		result["instd"] = this.CreatedAt.Ticks.ToString();
		result["ratd"] = this.LastSavedAt.Ticks.ToString();
		result["spppd"] = this.LastLoginAt.Ticks.ToString();
		return result;
	}

	public void RecordRecentStory(int storyId)
	{
		if (this.ActiveShareList.Contains(storyId))
		{
			this.ActiveShareList.Remove(storyId);
		}
		// Any earlier copy is removed before the cap check, so replaying a listed story moves it
		// to the end without evicting another. For example, [1,3,2] with 3 gives [1,2,3], and with
		// 4 gives [3,2,4]. Only one entry is evicted per call.
		if (this.ActiveShareList.Count >= 3)
		{
			this.ActiveShareList.RemoveAt(0);
		}
		this.ActiveShareList.Add(storyId);
		if (this.ActiveShareListV2.Contains(storyId))
		{
			this.ActiveShareListV2.Remove(storyId);
		}
		// Same most-recent rule, capped at 2.
		if (this.ActiveShareListV2.Count >= 2)
		{
			this.ActiveShareListV2.RemoveAt(0);
		}
		this.ActiveShareListV2.Add(storyId);
	}

	public List<int> GetPlayableAnthologyIds()
	{
		List<int> list = this.FindFinishedAnthologyIds();
		List<int> list2 = new List<int>();
		try
		{
			for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i++)
			{
				if (null != AssetsManager.GetInstanceOrFail().anthologyAssets[i] && !list.Contains(AssetsManager.Instance.anthologyAssets[i].header.index))
				{
					bool flag = false;
					for (int j = 0; j < this.slotRecords.Length; j++)
					{
						// Starts at 1, so entry 0 of each slot list is never matched.
						for (int k = 1; k < this.slotRecords[j].Count; k++)
						{
							if (this.slotRecords[j][k].State.Index == AssetsManager.GetInstanceOrFail().anthologyAssets[i].header.availableStories[0])
							{
								if (this.slotRecords[j][k].State.AreBothSlotsUnset())
								{
									break;
								}
								if (!list2.Contains(AssetsManager.Instance.anthologyAssets[i].header.index))
								{
									list2.Add(AssetsManager.GetInstance().anthologyAssets[i].header.index);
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
		return list2;
	}

	public void SetSoundMuted(bool muted)
	{
		if (muted)
		{
			// With no current session, nothing changes. Otherwise the session is marked dirty so
			// the new sound mode is saved.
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

	public static int ExtractAnthologyId(int storyId)
	{
		// Integer division keeps the digits from the millions up. For example, 12345678 gives 12.
		return storyId / 1000000;
	}

	public bool ValidateStoryData()
	{
		try
		{
			for (int i = 0; i < this.slotRecords.Length; i++)
			{
				for (int j = 1; j < this.slotRecords[i].Count; j++)
				{
					// Checks flag bits 1 to 69. Bit 0 and entry 0 of each slot are not checked.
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

	public bool IsPurchaseLocked()
	{
		return false;
	}

	public SaveStateSync GetActiveStory2(int index = -1)
	{
		// A negative ActiveSlot logs and returns null. The index is passed through unchanged.
		if (this.ActiveSlot < 0)
		{
			AppUtilities.DiscardNoticeJ("Error. GetActiveStory(), activeStory is negative.");
			return null;
		}
		return this.GetStorySave2(this.ActiveSlot, index);
	}

	public void ResetStoryCounters()
	{
		// These are the counters that RefreshAnthologyQueues reads for scoring and picking.
		for (int i = 0; i < this.AnthologyStates.Count; i++)
		{
			this.AnthologyStates[i].ViewIndex = 0;
			this.AnthologyStates[i].PlaceholderLimit = 0;
		}
	}

	public void SaveProgress()
	{
		// The save event is dispatched before the file is written. Every save is a full export.
		EventDispatcher.Instance.Dispatch(Account.AccountSaveEvent, 0f);
		TextFileHelper.WritePersistentTextFile(this.BuildSaveData(true).ToString(), Account.AccountFileName);
	}

	public SaveSlotData GetOrAddStory(int assetIndex)
	{
		// Returns the first matching entry. An entry is created only when none matches, so this
		// never returns null.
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

	public static int GetLocalStoryId(int storyId)
	{
		// Keeps the low five digits, so 12345678 gives 45678. The hundred-thousands digit is in
		// neither this nor the anthology id.
		return storyId % 100000;
	}

	public static int GetSlotIndex(int storyId)
	{
		// Gives 0 to 17 for non-negative ids. A negative id gives a negative remainder.
		return storyId % 18;
	}

	public bool CanReplayStory(int storyId, AnthologyDescriptor anthology)
	{
		if (anthology == null)
		{
			return false;
		}
		int num = 0;
		// Duplicates in FavoriteIds are counted. A story can be replayed while its count is below
		// ItemCount, so an ItemCount of 0 or less always returns false.
		for (int i = 0; i < this.FavoriteIds.Count; i++)
		{
			if (this.FavoriteIds[i] == storyId)
			{
				num++;
			}
		}
		return num < anthology.ItemCount;
	}

	public void ImportAccountData(JSONArray data)
	{
		// Replaces the whole list, and the wished cards are recomputed after it.
		this.CompletedChapters = AppUtilities.ParseIntsAll(data);
		this.UpdateWishedCards();
	}

	public string MaskIdentifier(string identifier)
	{
		try
		{
			// Only 24-character identifiers are masked. The first 4 and last 4 characters are
			// kept, and the 16 between become dots. A null identifier throws inside the try, is
			// logged, and falls through to "not_available".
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

	public void RestorePreviousStory()
	{
		// Does something only while a user switch is pending. Clearing the flag makes a second
		// call a no-op.
		if (this.IsSwitchingUser)
		{
			this.PreviousSession = this.CurrentSession;
			this.CurrentSession = null;
			this.IsSwitchingUser = false;
		}
	}

	public void RefreshAnthologyQueues(List<AssetAnthology> anthologies)
	{
		// Starts at 1, so an empty or all-zero list still passes a maximum of 1.
		int num = 1;
		for (int i = 0; i < anthologies.Count; i++)
		{
			if (anthologies[i].header.index > num)
			{
				num = anthologies[i].header.index;
			}
		}
		JsonRecordLoader.PropagateFourthSelection(this.PendingIds, this.GetCompletedAnthologyIds(anthologies), num);
		// Scores are adjusted by view hits before the ranked list is fetched below.
		for (int j = 0; j < this.AnthologyStates.Count; j++)
		{
			AnthologyDescriptor descriptor = JsonRecordLoader.FindEntryByIdF(this.AnthologyStates[j].AssetIndex);
			if (descriptor != null)
			{
				descriptor.CorrectScoreByViewHitsA(this.AnthologyStates[j].ViewIndex);
			}
		}
		List<AnthologyDescriptor> listOfDecodedSchedules = JsonRecordLoader.GetRankedEntriesE();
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
						// An anthology goes into LinkedIds only when it has saved state and its
						// read progress is out of the header's chapter range. Without state it
						// stays only in pendingAnthologies.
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
						// Anthologies put in LinkedIds by the first pass are left out of every
						// queue in this pass.
						if (this.LinkedIds.Contains(listOfDecodedSchedules[m].AnthologyIndex))
						{
							break;
						}
						SaveStateSync saveState = this.GetStorySave(anthologies[n].header.availableStories[0], -1);
						if (saveState != null)
						{
							if (!saveState.State.AreBothSlotsUnset())
							{
								bool flag = false;
								try
								{
									if (anthologyState2 != null && anthologyState2.ReadProgress(-1) < anthologies[n].header.availableStories.Count)
									{
										SaveStateSync saveState2 = this.GetStorySave(anthologies[n].header.availableStories[anthologyState2.ReadProgress(-1)], -1);
										if (saveState2 != null)
										{
											AssetStoryHeader assetStoryHeader = AssetQueries.GetStoryHeader(anthologies[n].header.availableStories[anthologyState2.ReadProgress(-1)]);
											// Marks the story as at its end when both chapter
											// progress values match and reach the last chapter.
											// For example, with 5 available chapters, progress 4
											// and 4 counts, while 3 and 4 does not. A story with
											// no chapters also counts.
											if ((null != assetStoryHeader && saveState2.State.Progress[0] == saveState2.State.Progress[1] && saveState2.State.Progress[0] >= assetStoryHeader.availableChaptersCount - 1) || assetStoryHeader.availableChaptersCount == 0)
											{
												flag = true;
											}
										}
									}
								}
								catch (Exception ex)
								{
									AppUtilities.DiscardNoticeJ("Account.SRAInitialize(), exception:" + ex.ToString());
								}
								// Released anthologies stay out of pendingStories only when their
								// current story is at its end. If the check above throws, the flag
								// stays false and the anthology is kept pending.
								if (!flag)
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
						// No save exists for the anthology's first story, so it is filed with the
						// finished ones, the same as a finished save.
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
		for (int num2 = 0; num2 < this.pendingStories.Count; num2++)
		{
			int num3 = -1;
			int num4 = -1;
			for (int num5 = 0; num5 < this.pendingStories.Count; num5++)
			{
				SaveSlotData anthologyState3 = this.FindAnthologyState(this.pendingStories[num5]);
				if (anthologyState3 != null && anthologyState3.PlaceholderLimit > num3 && !this.neverFinishedAnthologies.Contains(this.pendingStories[num5]))
				{
					num3 = anthologyState3.PlaceholderLimit;
					num4 = this.pendingStories[num5];
				}
				if (num4 > -1 && !this.neverFinishedAnthologies.Contains(num4))
				{
					this.neverFinishedAnthologies.Add(num4);
				}
			}
		}
		for (int num6 = 0; num6 < this.LinkedIds.Count; num6++)
		{
			int num7 = -1;
			int num8 = -1;
			for (int num9 = 0; num9 < this.LinkedIds.Count; num9++)
			{
				SaveSlotData anthologyState4 = this.FindAnthologyState(this.LinkedIds[num9]);
				if (anthologyState4 != null && anthologyState4.PlaceholderLimit > num7 && !this.UnlockedIds.Contains(this.LinkedIds[num9]))
				{
					num7 = anthologyState4.PlaceholderLimit;
					num8 = this.LinkedIds[num9];
				}
				if (num8 > -1 && !this.UnlockedIds.Contains(num8))
				{
					this.UnlockedIds.Add(num8);
				}
			}
		}
		this.BuildRecommendedStories();
		this.BuildStoryQueue();
		// A shuffle has something to deal only while the queue holds more than one story.
		this.IsEnabled = this.hiddenAnthologies.Count > 1;
	}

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

	public void RemoveChapterKey(int storyIndex, int chapterIndex)
	{
		// The key has the form "s12c3". The "c" separator keeps story 1 chapter 23 distinct from
		// story 12 chapter 3.
		string item = string.Concat(new string[]
		{
			"s",
			storyIndex.ToString(),
			"c",
			chapterIndex.ToString()
		});
		for (int i = 0; i < this.BlockedKeys.Count; i++)
		{
			// Only the first matching key is removed.
			if (this.BlockedKeys[i].Equals(item))
			{
				this.BlockedKeys.RemoveAt(i);
				return;
			}
		}
	}
}
