/*
 * Keeps an account's story saves in per-slot lists (slotRecords) and looks them up by story index,
 * resolving the slot from the story's anthology. ToJsonArray turns the save data into a cloud
 * payload: the general fields come first, then one entry per anthology and slot. The other members
 * read or reset account lists and values, including alerts, wished cards, purchase entries, flags,
 * and the recommended and queued anthologies.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public partial class Account
{
	/// <summary>
	/// Returns the save for the story in the resolved slot, creating one if none exists. A created
	/// save gets the story index in both State and Data, so GetStorySave can find it later by
	/// State.Index.
	/// </summary>
	public SaveStateSync GetStorySave2(int storyIndex, int slotIndex = -1)
	{
		// The slot is resolved here so that the new save and the lookup use the same slot. When
		// GetStorySave resolves this already valid index again, it does not change.
		slotIndex = ResolveStorySlot(storyIndex, slotIndex);
		SaveStateSync storySave = GetStorySave(storyIndex, slotIndex);
		if (null != storySave)
		{
			return storySave;
		}
		storySave = new SaveStateSync(slotIndex);
		storySave.State.Index = storyIndex;
		storySave.Data.Index = storyIndex;
		// Adding the new save to the slot list lets later calls find it instead of creating
		// another save each time.
		slotRecords[slotIndex].Add(storySave);
		return storySave;
	}

	/// <summary>
	/// Resolves a slot as GetStorySave2 does and returns that slot's save for the story, or null
	/// when the slot holds none. Nothing is created.
	/// </summary>
	public SaveStateSync GetStorySave(int storyIndex, int slotIndex = -1)
	{
		slotIndex = ResolveStorySlot(storyIndex, slotIndex);
		// The scan is linear and the first save whose State.Index matches wins.
		for (int i = 0; i < slotRecords[slotIndex].Count; i++)
		{
			if (slotRecords[slotIndex][i].State.Index == storyIndex)
			{
				return slotRecords[slotIndex][i];
			}
		}
		return null;
	}

	/// <summary>
	/// A negative slot means the anthology's default slot is used, or 0 if it has none.
	/// </summary>
	private int ResolveStorySlot(int storyIndex, int slotIndex)
	{
		// A negative slot means "use the default". The default is the anthology's DefaultSlot, and
		// a missing anthology, a missing state or a negative DefaultSlot each end up as slot 0.
		if (slotIndex < 0)
		{
			AssetAnthology assetAnthology = AssetQueries.GetAnthologyByStoryUnsafe(storyIndex, true);
			if (null != assetAnthology)
			{
				SaveSlotData anthologyState = FindAnthologyState(assetAnthology.header.index);
				if (anthologyState != null)
				{
					slotIndex = anthologyState.DefaultSlot;
				}
				if (slotIndex < 0)
				{
					slotIndex = 0;
				}
			}
			else
			{
				AppUtilities.DiscardNoticeJ("Account.GetStorySaveSafe(), tempAnthologyAsset is null, using default slot index.");
				slotIndex = 0;
			}
		}
		// Explicit slots are checked too. For example, slot 5 with three slot lists falls back to
		// 0 and logs a notice.
		if (slotIndex < 0 || slotIndex > slotRecords.Length - 1)
		{
			slotIndex = 0;
			AppUtilities.DiscardNoticeJ("Account.GetStorySaveSafe(), _slotIndex out of bounds.");
		}
		return slotIndex;
	}

	public ThemeVariant GetInventory()
	{
		return CurrentTheme;
	}

	/// <summary>
	/// Titles are added only when the secondary range has less than 1 remaining. Because the oldest
	/// entry is removed once Count exceeds 24, the list holds at most 25 titles.
	/// </summary>
	public void RecordEvent(ConfigRecord record)
	{
		if (record.SecondaryRange.GetRemaining() < 1f)
		{
			if (FlaggedEntries.Count > 24)
			{
				FlaggedEntries.RemoveAt(0);
			}
			FlaggedEntries.Add(record.Title);
		}
	}

	/// <summary>
	/// Checks bits 0 to 19 of every save in every slot. Any exception is logged and the method
	/// returns false.
	/// </summary>
	public bool HasAnyFlagSet()
	{
		try
		{
			for (int i = 0; i < slotRecords.Length; i++)
			{
				for (int j = 0; j < slotRecords[i].Count; j++)
				{
					for (int k = 0; k < 20; k++)
					{
						if (AppUtilities.IsBitSet(slotRecords[i][j].State.Flags, k))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionWithPrefix(ex);
			return false;
		}
	}

	public void OnLoadComplete()
	{
	}

	/// <summary>
	/// The session is marked dirty only if there were gift codes. The array is reset to empty in
	/// every case.
	/// </summary>
	public void FlushWishList()
	{
		if (CurrentSession != null && TradeGiftCodes.Count > 0)
		{
			AppUtilities.IgnoreMessageA("Trading/Wished cards userPublicProfile.modified = true hit");
			CurrentSession.IsDirty = true;
		}
		TradeGiftCodes = new JSONArray();
	}

	/// <summary>
	/// Looks only in the anthology's default slot and never creates a save. A negative DefaultSlot
	/// is caught by the bounds check below and becomes slot 0.
	/// </summary>
	public bool HasStorySave(int storyIndex)
	{
		int slotIndex = 0;
		AssetAnthology assetAnthology = AssetQueries.GetAnthologyByStoryUnsafe(storyIndex, true);
		if (null != assetAnthology)
		{
			SaveSlotData anthologyState = FindAnthologyState(assetAnthology.header.index);
			if (anthologyState != null)
			{
				slotIndex = anthologyState.DefaultSlot;
			}
		}
		else
		{
			AppUtilities.DiscardNoticeJ("Account.DeleteStorySave(), tempAnthologyAsset is null, using default slot index.");
		}
		if (slotIndex < 0 || slotIndex > slotRecords.Length - 1)
		{
			slotIndex = 0;
			AppUtilities.DiscardNoticeJ("Account.StorySavePresent(), _slotIndex out of bounds.");
		}
		for (int i = 0; i < slotRecords[slotIndex].Count; i++)
		{
			if (slotRecords[slotIndex][i].State.Index == storyIndex)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Unlike HasStorySave, this searches every slot and returns true for any save of the story
	/// that has the flag.
	/// </summary>
	public bool HasStoryFlag(int storyIndex, int flag)
	{
		for (int i = 0; i < slotRecords.Length; i++)
		{
			for (int j = 0; j < slotRecords[i].Count; j++)
			{
				if (slotRecords[i][j].State.Index == storyIndex && slotRecords[i][j].State.HasFlagA(flag))
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool IsSyncIdle()
	{
		return LoadVersion == 0;
	}

	public void ClearPendingChanges()
	{
		FavoriteShareIds.Clear();
	}

	/// <summary>
	/// The same value is pushed to DeviceTierUtility.QualityLevel so the two stay in step.
	/// </summary>
	public void SetCurrentUser(BuildVariant variant)
	{
		CurrentUser = variant;
		DeviceTierUtility.QualityLevel = CurrentUser;
	}

	public void DiscardPendingChanges()
	{
		FavoriteShareIds.Clear();
	}

	public bool HasMultipleLinkedIds()
	{
		return LinkedIds.Count > 1;
	}

	/// <summary>
	/// A parse failure, or text that is not a JSON object, is logged, and LoadFromJson is still
	/// called, with null.
	/// </summary>
	private void LoadFromFile()
	{
		if (TextFileHelper.PersistentSlashFileExists(AccountFileName))
		{
			string text = TextFileHelper.ReadPersistentFileText2(AccountFileName);
			JSONObject json = null;
			try
			{
				json = (JSONObject)JSON.Parse(text);
			}
			catch (Exception ex)
			{
				AppUtilities.LogExceptionWithPrefix(ex);
			}
			LoadFromJson(json, true, true);
		}
	}

	/// <summary>
	/// The story index comes from Current.ActiveSlot, or from Current.ActiveShareSlot when this
	/// account's ActiveSlot is negative. The index of that story's anthology is passed to
	/// GetOrAddStory.
	/// </summary>
	public SaveSlotData GetPrimaryRecord()
	{
		if (ActiveSlot >= 0)
		{
			return GetOrAddStory(AssetQueries.GetAnthologyByStorySafe(Current.ActiveSlot).header.index);
		}
		return GetOrAddStory(AssetQueries.GetAnthologyByStorySafe(Current.ActiveShareSlot).header.index);
	}

	public bool GetOnlineState()
	{
		return IsEnabled;
	}

	public List<int> GetUnlockedIds()
	{
		return neverFinishedAnthologies;
	}

	/// <summary>
	/// The first element is the BuildSaveData output with the per-slot story arrays removed. Slot
	/// 0's stories are stored under "sto" and slot i's under "sto" plus i.
	/// </summary>
	public JSONArray ToJsonArray()
	{
		JSONArray result = new JSONArray();
		JSONObject saveData = BuildSaveData(false);
		result.Add(saveData);
		for (int i = 0; i < slotRecords.Length; i++)
		{
			List<int> anthologyIndices = new List<int>();
			JSONArray stories = null;
			if (i == 0)
			{
				stories = saveData["sto"].AsArray;
				saveData.Remove("sto");
			}
			else if (saveData["sto" + i] != null)
			{
				stories = saveData["sto" + i].AsArray;
				saveData.Remove("sto" + i);
			}
			if (null == stories || stories.Count <= 0)
			{
				continue;
			}
			for (int j = 0; j < stories.Count; j++)
			{
				JSONObject header = stories[j].AsObject["hdr"].AsObject;
				int synced = header["syn"].AsInt;
				int storyIndex = header["ind"].AsInt;
				// Only unsynced stories (syn 0) add their anthology to the groups for the slot.
				// For example, if A is unsynced in anthology 4, B is synced in 4 and C is synced
				// in 9, the slot emits one entry for anthology 4 holding A and B, and C is left
				// out.
				if (synced == 0)
				{
					AssetAnthology assetAnthology = AssetQueries.GetAnthologyByStoryUnsafe(storyIndex, false);
					if (null != assetAnthology)
					{
						bool found = false;
						for (int k = 0; k < anthologyIndices.Count; k++)
						{
							if (anthologyIndices[k] == assetAnthology.header.index)
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							anthologyIndices.Add(assetAnthology.header.index);
						}
					}
					else
					{
						// A story whose anthology is not found adds no group.
						AppUtilities.DiscardNoticeB("(save slot " + i + " ) Account.ToJSONArray() AssetAnthology for story index " + storyIndex + " not found, skipping saving this story to cloud. This can happen when user changes from a language where the story is avaiable to where it is not.");
					}
				}
				// Every story in this output is marked synced, whether or not it was grouped.
				header["syn"] = "1";
			}
			for (int l = 0; l < anthologyIndices.Count; l++)
			{
				JSONArray grouped = new JSONArray();
				for (int m = 0; m < stories.Count; m++)
				{
					JSONObject story = stories[m].AsObject;
					AssetAnthology assetAnthology2 = AssetQueries.GetAnthologyByStoryUnsafe(story["hdr"].AsObject["ind"].AsInt, false);
					if (null != assetAnthology2 && anthologyIndices[l] == assetAnthology2.header.index)
					{
						grouped.Add(story);
					}
				}
				if (grouped.Count > 0)
				{
					JSONObject entry = new JSONObject();
					// The key encodes the anthology index together with the slot number, so groups
					// from different slots stay apart.
					entry.Add("ind", EncodeStoryKey2(anthologyIndices[l], i));
					entry.Add("sto", grouped);
					result.Add(entry);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A null header sets both ids to -1.
	/// </summary>
	public void LoadEpisodeHeader(JSONObject header)
	{
		if (null != header)
		{
			LastBattleId = header["e"].AsInt;
			LastHeaderId = header["h"].AsInt;
		}
		else
		{
			LastBattleId = -1;
			LastHeaderId = -1;
		}
	}

	/// <summary>
	/// GetRange copies the lists, so later changes to the pending or read lists do not touch the
	/// stored ones. A null or empty source gives a new empty list.
	/// </summary>
	public void RebuildTradeLists()
	{
		try
		{
			if (DismissedAlerts != null && DismissedAlerts.Count > 0)
			{
				PendingAlerts = DismissedAlerts.GetRange(0, DismissedAlerts.Count);
			}
			else
			{
				PendingAlerts = new List<TextPair>();
			}
			if (ExpiredAlerts != null && ExpiredAlerts.Count > 0)
			{
				ReadAlerts = ExpiredAlerts.GetRange(0, ExpiredAlerts.Count);
			}
			else
			{
				ReadAlerts = new List<TextPair>();
			}
		}
		catch (Exception ex)
		{
			AppUtilities.LogExceptionPrefixNo(ex);
		}
	}

	public void LoadOwnedCards(JSONArray cards)
	{
		BlockedIds = AppUtilities.ParseIntsAll(cards);
	}

	/// <summary>
	/// Returns the first card entry whose catalog product has SixthId 1, or null when no entry
	/// matches.
	/// </summary>
	public ResponseParser FindActiveCardEntry()
	{
		for (int i = 0; i < CardEntries.Count; i++)
		{
			ProductRecord product = ItemCatalog.Instance.FindFirstByName(CardEntries[i].ParsedValue);
			if (product != null && product.SixthId.GetValue() == 1)
			{
				return CardEntries[i];
			}
		}
		return null;
	}

	public bool OwnsCard(int cardId)
	{
		return BlockedIds.Contains(cardId);
	}

	/// <summary>
	/// After this, Instance is a new, saved Account. This object is no longer the instance.
	/// </summary>
	public void DeleteAllData()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		Instance = new Account();
		Instance.SaveProgress();
	}

	/// <summary>
	/// Primary gives spent minus coupons. Any other currency type gives gained minus scrolls.
	/// </summary>
	public int GetNetBalance(CurrencyType currencyType)
	{
		if (currencyType == CurrencyType.Primary)
		{
			return FirstTypeSpent.GetValue() - Coupons.GetValue();
		}
		return FirstTypeGained.GetValue() - Scrolls.GetValue();
	}

	public List<int> GetHiddenIds()
	{
		return UnlockedIds;
	}

	/// <summary>
	/// Reads a one-time flag set by SetFlagBit: bits 0 to 29 in FlagsPrimary, higher bits in
	/// BonusPoints shifted down by 30.
	/// </summary>
	public bool IsCompletedFlagSet(int bit)
	{
		// For example, bit 33 is read as bit 3 of BonusPoints.
		if (bit < 30)
		{
			return AppUtilities.IsBitSet(FlagsPrimary, bit);
		}
		return AppUtilities.IsBitSet(BonusPoints, bit - 30);
	}

	/// <summary>
	/// True when there is a current session and its BodyComponents (saved as socdnd) is 1, as SetSoundMuted(true) sets it.
	/// </summary>
	public bool IsProfileLoaded()
	{
		return CurrentSession != null && CurrentSession.BodyComponents == 1;
	}

	/// <summary>
	/// True when ScrollOffset (saved as sfxvol) is below 0.001.
	/// </summary>
	public bool IsNearZeroFraction()
	{
		return ScrollOffset < 0.001f;
	}

	/// <summary>
	/// Keeps the save data a server reply carries; ApplyPendingSave loads it.
	/// </summary>
	public void SetProfileData(JSONObject data)
	{
		savedJson = data;
	}

	public bool HasNoProfileData()
	{
		// A save that was never received (null) and an empty object both count as no data.
		return null == savedJson || savedJson.Count == 0;
	}

	/// <summary>
	/// Records an anthology opened from the new-story pass; CanReplayStory counts these entries.
	/// </summary>
	public void AddToRecentHistory(int anthologyIndex)
	{
		FavoriteIds.Add(anthologyIndex);
	}

	/// <summary>
	/// Removes only the first matching entry. The session is marked dirty only when something was
	/// removed.
	/// </summary>
	public void RemoveWishedCard(int cardId)
	{
		for (int i = 0; i < PurchaseLog.Count; i++)
		{
			if (PurchaseLog[i].AsInt == cardId)
			{
				PurchaseLog.Remove(i);
				if (CurrentSession != null)
				{
					CurrentSession.IsDirty = true;
				}
				return;
			}
		}
	}

	/// <summary>
	/// Drops wished cards that are already collected (UnlockedChapters) and repeats. The session is
	/// marked dirty only when the list changed.
	/// </summary>
	public void PruneWishedCards()
	{
		if (PurchaseLog.Count == 0)
		{
			return;
		}
		JSONArray wished = new JSONArray();
		for (int i = 0; i < PurchaseLog.Count; i++)
		{
			// Keeps the first occurrence of each card in its original order. For example, [5, 5,
			// 8] with 8 already collected becomes [5].
			if (!UnlockedChapters.Contains(PurchaseLog[i].AsInt) && !AppUtilities.JsonArrayContainsIntLogged(wished, PurchaseLog[i].AsInt))
			{
				wished.Add(PurchaseLog[i].AsInt);
			}
		}
		// The lists are compared by their serialized text, so a change in order alone would also
		// mark the session dirty.
		if (!PurchaseLog.ToString().Equals(wished.ToString()) && CurrentSession != null)
		{
			CurrentSession.IsDirty = true;
		}
		PurchaseLog = wished;
	}

	/// <summary>
	/// True when a purchase record (CardEntries, "pid") holds the product id.
	/// </summary>
	public bool HasMatchingEntry(string productId, bool ignoreCase = false)
	{
		for (int i = 0; i < CardEntries.Count; i++)
		{
			if (CardEntries[i].ParsedValue != null && string.Equals(CardEntries[i].ParsedValue, productId, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
			{
				return true;
			}
		}
		return false;
	}

	public void SetPendingCardLists(List<TextPair> pending, List<TextPair> read)
	{
		// Copies are stored, so the caller's lists can change afterwards without affecting these.
		DismissedAlerts = new List<TextPair>(pending);
		ExpiredAlerts = new List<TextPair>(read);
	}

	/// <summary>
	/// The started-chapter keys (see LoadStartedChapters) sent with a chapter start.
	/// </summary>
	public JSONArray GetRecentStoriesJson()
	{
		JSONArray result = new JSONArray();
		for (int i = 0; i < BlockedKeys.Count; i++)
		{
			result.Add(BlockedKeys[i]);
		}
		return result;
	}

	/// <summary>
	/// True when the anthology's first story has the bit of its last chapter set, the completion
	/// rule FindCompletableAnthologies uses.
	/// </summary>
	public bool IsFirstStoryFinished(AssetAnthologyHeader header)
	{
		// HasStorySave must pass first, so the GetStorySave2 call below finds the existing save in
		// the same default slot and creates nothing.
		if (header == null || header.availableStories.Count == 0 || !HasStorySave(header.availableStories[0]))
		{
			return false;
		}
		AssetStoryHeader story = AssetQueries.GetStoryHeader(header.availableStories[0]);
		if (story == null || story.totalChaptersCount < 1)
		{
			return false;
		}
		// With 12 chapters, bit 11 must be set.
		return AppUtilities.IsBitSet(GetStorySave2(header.availableStories[0], -1).State.Flags, story.totalChaptersCount - 1);
	}

	/// <summary>
	/// Recommended anthologies (top rated): the ranked eligible ones, linked ones left out.
	/// </summary>
	private void BuildRecommendedStories()
	{
		// Both lists are cleared first, so each call rebuilds them from pendingAnthologies. The
		// queued list gets released anthologies that are not in neverFinishedAnthologies.
		seenAnthologies.Clear();
		bookmarkedAnthologies.Clear();
		for (int i = 0; i < pendingAnthologies.Count; i++)
		{
			if (!LinkedIds.Contains(pendingAnthologies[i]))
			{
				seenAnthologies.Add(pendingAnthologies[i]);
			}
			if (ReleasedAnthologies.Contains(pendingAnthologies[i]) && !neverFinishedAnthologies.Contains(pendingAnthologies[i]))
			{
				bookmarkedAnthologies.Add(pendingAnthologies[i]);
			}
		}
	}

	public List<int> GetRecommendedStories()
	{
		return seenAnthologies;
	}

	public List<int> GetQueuedStories()
	{
		return bookmarkedAnthologies;
	}

	/// <summary>
	/// Refills the queue PickNextStoryIds takes from with ranked anthologies not queued and not
	/// among the recent picks, up to three entries.
	/// </summary>
	private void BuildStoryQueue()
	{
		// The queue is not cleared, so it is only topped up. For example, with two entries already
		// queued, at most one is added.
		for (int i = 0; i < pendingAnthologies.Count && hiddenAnthologies.Count < 3; i++)
		{
			if (!hiddenAnthologies.Contains(pendingAnthologies[i]) && !archivedAnthologies.Contains(pendingAnthologies[i]))
			{
				hiddenAnthologies.Add(pendingAnthologies[i]);
			}
		}
	}
}
