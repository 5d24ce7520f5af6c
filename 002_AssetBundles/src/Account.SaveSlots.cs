/*
 * Reads and maintains the per-slot story save records of an Account, along with several profile
 * lists kept as JSON arrays. Most story queries walk slotRecords, an array of lists indexed by
 * slot. Slot 0 acts as the default slot, and entries in the other slots are matched to it by
 * State.Index. Chapter completion is read from bits of State.Flags, and lock state is written
 * through SetSyncLevelA. When PurchaseLog or TradeGiftCodes actually change,
 * CurrentSession.IsDirty is set. ResolveSaveSlots reshapes a loaded JSON object by splitting its
 * "sto" array into per-slot arrays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public partial class Account
{
    /// <summary>
    /// For each story in slot 0, counts the set bits among flag bits 0–19, then finds the same
    /// story index in every other slot and keeps the larger count. The per-story counts are summed.
    /// Example: the default record has bits 0–2 set (3) and slot 1 has bits 0–4 set (5), so that
    /// story adds 5. Any exception outside the per-story scan makes the whole method return 0.
    /// </summary>
    public int CountCompletedChapters() {
        try {
            int total = 0;
            // slotRecords[0] must exist; if the array is empty, the exception is caught below and
            // 0 is returned.
            for (int story = 0; story < slotRecords[0].Count; story += 1) {
                int completed = 0;
                for (int chapter = 0; chapter < 20; chapter += 1) {
                    if (AppUtilities.IsBitSet(slotRecords[0][story].State.Flags, chapter)) {
                        completed += 1;
                    }
                }
                // A failure while scanning the other slots is only logged, and the story still
                // adds the count gathered so far.
                try {
                    for (int slot = 1; slot < slotRecords.Length; slot += 1) {
                        for (int entry = 0; entry < slotRecords[slot].Count; entry += 1) {
                            if (slotRecords[slot][entry].State.Index == slotRecords[0][story].State.Index) {
                                int slotCompleted = 0;
                                for (int slotChapter = 0; slotChapter < 20; slotChapter += 1) {
                                    if (AppUtilities.IsBitSet(slotRecords[slot][entry].State.Flags, slotChapter)) {
                                        slotCompleted += 1;
                                        // The count is replaced as soon as the running slot count
                                        // passes it, so after the loop it holds the larger of the
                                        // two counts.
                                        if (slotCompleted > completed) {
                                            AppUtilities.IgnoreMessageA("Account.GetCompletedChaptersCount() for slot " + slot.ToString() + " is " + slotCompleted.ToString() + ", bigger than for default slot which is " + completed.ToString() + ", will be using " + slotCompleted.ToString());
                                            completed = slotCompleted;
                                        }
                                    }
                                }
                                // Only the first entry in each slot with a matching index is
                                // considered.
                                break;
                            }
                        }
                    }
                } catch (Exception ex) {
                    AppUtilities.LogExceptionWithPrefix(ex);
                }
                total += completed;
            }
            return total;
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
            return 0;
        }
    }
    /// <summary>
    /// Walks availableStories from the last entry backwards and returns the first one that has a
    /// save. The loop stops before index 0, so the first story is never checked, and a list of one
    /// or zero entries yields null.
    /// </summary>
    public SaveStateSync FindLatestAvailableStory(AssetAnthologyHeader header) {
        for (int i = header.availableStories.Count - 1; i >= 1; i -= 1) {
            SaveStateSync save = GetStorySave(header.availableStories[i], -1);
            if (save != null) {
                return save;
            }
        }
        return null;
    }
    public void InitializeLists() {
        PendingAlerts = new List<TextPair>();
        DismissedAlerts = new List<TextPair>();
        ReadAlerts = new List<TextPair>();
        ExpiredAlerts = new List<TextPair>();
    }
    /// <summary>
    /// Returns the DefaultSlot of the saved anthology state, 0 when the anthology exists but has no
    /// saved state, and 1 when no anthology is found for the given id.
    /// </summary>
    public int GetAnthologySlot(int anthologyId) {
        AssetAnthology anthology = AssetQueries.GetAnthologyByStoryUnsafe(anthologyId, true);
        if (null != anthology) {
            SaveSlotData anthologySave = FindAnthologyState(anthology.header.index);
            if (anthologySave != null) {
                return anthologySave.DefaultSlot;
            }
            return 0;
        }
        AppUtilities.DiscardNoticeJ("anthology");
        return 1;
    }
    public List<int> GetAssetIdList() {
        return UnlockedIds;
    }
    /// <summary>
    /// Duplicate ids are ignored. Once the log passes six entries, it is replaced by
    /// JsonArrayPage(PurchaseLog, 1, 6).
    /// </summary>
    public void AddWishedCard2(int cardId) {
        if (AppUtilities.JsonArrayContainsIntLogged(PurchaseLog, cardId)) {
            return;
        }
        PurchaseLog.Add(cardId);
        if (PurchaseLog.Count > 6) {
            PurchaseLog = AppUtilities.JsonArrayPage(PurchaseLog, 1, 6);
        }
        if (CurrentSession != null) {
            AppUtilities.IgnoreMessageA("Trading/Wished cards userPublicProfile.modified = true hit");
            CurrentSession.IsDirty = true;
        }
    }
    /// <summary>
    /// Packs the slot into the millions. Example: slot 2 and id 345 give 2000345. The pair only
    /// decodes unambiguously while the id stays below 1,000,000.
    /// </summary>
    public static int EncodeStoryKey(int anthologyId, int slotIndex) {
        return slotIndex * 1000000 + anthologyId;
    }
    /// <summary>
    /// The session is marked dirty only when there was something to clear, but the array is
    /// replaced in every case.
    /// </summary>
    public void ClearWishedCards() {
        if (CurrentSession != null && PurchaseLog.Count > 0) {
            AppUtilities.IgnoreMessageA("Trading/Wished cards userPublicProfile.modified = true hit");
            CurrentSession.IsDirty = true;
        }
        PurchaseLog = new JSONArray();
    }
    /// <summary>
    /// Keeps the current session in PreviousSession before clearing it, and ends any user switch.
    /// </summary>
    public void ArchiveUserProfile() {
        PreviousSession = CurrentSession;
        CurrentSession = null;
        IsSwitchingUser = false;
    }
    public ChapterTheme GetProfileState() {
        return CurrentMode;
    }
    public double GetSessionSeconds() {
        return (DateTime.Now - CreatedAt).TotalSeconds;
    }
    /// <summary>
    /// Every record whose state is not AreBothSlotsUnset gets sync level 0. For a record in a
    /// non-default slot, every slot-0 record with the same story index is also set to 0, since
    /// there is no break after a match.
    /// </summary>
    public void RefreshStoryLocks() {
        try {
            for (int slot = 0; slot < slotRecords.Length; slot += 1) {
                for (int entry = 0; entry < slotRecords[slot].Count; entry += 1) {
                    if (!slotRecords[slot][entry].State.AreBothSlotsUnset()) {
                        slotRecords[slot][entry].State.SetSyncLevelA(0);
                        if (slot != 0) {
                            for (int defaultEntry = 0; defaultEntry < slotRecords[0].Count; defaultEntry += 1) {
                                if (slotRecords[0][defaultEntry].State.Index == slotRecords[slot][entry].State.Index) {
                                    slotRecords[0][defaultEntry].State.SetSyncLevelA(0);
                                }
                            }
                        }
                    }
                }
            }
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
    public ChapterTheme GetCurrentProfileState() {
        return CurrentMode;
    }
    /// <summary>
    /// Has the same effect as ArchiveUserProfile.
    /// </summary>
    public void SwapOutUserProfile() {
        PreviousSession = CurrentSession;
        CurrentSession = null;
        IsSwitchingUser = false;
    }
    public int GetDaysSinceStart() {
        // Whole days since CreatedAt, truncated. Example: 200000 seconds / 86400 = 2.31, which
        // gives 2.
        return (int)((DateTime.Now - CreatedAt).TotalSeconds / 86400.0);
    }
    public bool HasTradedCard(int cardId) {
        if (AppUtilities.JsonArrayContainsIntLogged(TradeGiftCodes, cardId)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Bits 0–29 go to FlagsPrimary, and higher bits go to BonusPoints shifted down by 30. Example:
    /// bit 33 sets bit 3 of BonusPoints.
    /// </summary>
    public void SetFlagBit(int bit) {
        if (bit < 30) {
            AppUtilities.SetBitChecked(ref FlagsPrimary, bit);
            return;
        }
        AppUtilities.SetBitChecked(ref BonusPoints, bit - 30);
    }
    public bool HasPendingItems() {
        return LinkedIds.Count > 0;
    }
    /// <summary>
    /// Measured against local time through DateTime.Now, as are the other elapsed-time helpers
    /// here.
    /// </summary>
    public double GetSecondsSinceLastSync() {
        return (DateTime.Now - LastLoginAt).TotalSeconds;
    }
    /// <summary>
    /// Rebuilds Profiles by reading entries from last to first. Only entries with a non-empty
    /// Footer not already seen are kept. Because the iteration is reversed, the later array entry
    /// wins on a duplicate footer, and Profiles ends up in reverse order. A bad entry is logged and
    /// skipped.
    /// </summary>
    public void LoadStoryEntries(JSONArray entries) {
        List<string> footers = new List<string>();
        Profiles = new List<LobbyData>();
        try {
            for (int i = entries.Count - 1; i >= 0; i -= 1) {
                try {
                    JSONObject entry = entries[i].AsObject;
                    // Adds a "rand" key to the caller's JSON object before parsing.
                    entry.Add("rand", 1);
                    LobbyData data = new LobbyData();
                    data.LoadFromJson(entry, Instance.CurrentSession);
                    if (data.Footer.Length > 0 && !footers.Contains(data.Footer)) {
                        Profiles.Add(data);
                        footers.Add(data.Footer);
                    }
                } catch (Exception ex) {
                    AppUtilities.LogExceptionWithPrefix(ex);
                }
            }
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
    /// <summary>
    /// An anthology counts as completed when maxStories equals the number of available stories and
    /// some slot holds a record for its last story with the bit for that story's last chapter set.
    /// Example: totalChaptersCount 12 checks bit 11. Any exception stops the scan, and the ids
    /// found so far are returned.
    /// </summary>
    public List<int> GetCompletedAnthologyIds() {
        List<int> result = new List<int>();
        try {
            for (int i = 0; i < AssetsManager.Instance.anthologyAssets.Count; i += 1) {
                if (null != AssetsManager.Instance.anthologyAssets[i] && AssetsManager.Instance.anthologyAssets[i].header.maxStories == AssetsManager.Instance.anthologyAssets[i].header.availableStories.Count) {
                    AssetStoryHeader lastStory = AssetQueries.GetStoryHeader(AssetsManager.Instance.anthologyAssets[i].header.availableStories[AssetsManager.Instance.anthologyAssets[i].header.availableStories.Count - 1]);
                    if (null != lastStory && lastStory.totalChaptersCount > 0) {
                        bool found = false;
                        for (int slot = 0; slot < slotRecords.Length; slot += 1) {
                            for (int entry = 0; entry < slotRecords[slot].Count; entry += 1) {
                                if (slotRecords[slot][entry].State.Index == AssetsManager.Instance.anthologyAssets[i].header.availableStories[AssetsManager.Instance.anthologyAssets[i].header.availableStories.Count - 1]) {
                                    // A record without the final chapter ends the search in this
                                    // slot only; later slots are still checked.
                                    if (!AppUtilities.IsBitSet(slotRecords[slot][entry].State.Flags, lastStory.totalChaptersCount - 1)) {
                                        break;
                                    }
                                    if (!result.Contains(AssetsManager.Instance.anthologyAssets[i].header.index)) {
                                        result.Add(AssetsManager.Instance.anthologyAssets[i].header.index);
                                    }
                                    found = true;
                                    break;
                                }
                            }
                            if (found) {
                                break;
                            }
                        }
                    }
                }
            }
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        return result;
    }
    /// <summary>
    /// Stores the variant and also pushes it to DeviceTierUtility.QualityLevel.
    /// </summary>
    public void SetCurrentSession(BuildVariant variant) {
        CurrentUser = variant;
        DeviceTierUtility.QualityLevel = CurrentUser;
    }
    /// <summary>
    /// Clears CardEntries and rebuilds it with one ResponseParser per record, in array order.
    /// </summary>
    public void LoadPurchaseRecords(JSONArray records) {
        CardEntries.Clear();
        for (int i = 0; i < records.Count; i += 1) {
            ResponseParser parser = new ResponseParser();
            parser.ReadPid(records[i].AsObject);
            CardEntries.Add(parser);
        }
    }
    /// <summary>
    /// Replaces BlockedKeys with the array's string values.
    /// </summary>
    public void LoadStartedChapters(JSONArray chapters) {
        AppUtilities.IgnoreMessageA("Account.InitStartedChapters():" + chapters.ToString());
        BlockedKeys.Clear();
        for (int i = 0; i < chapters.Count; i += 1) {
            BlockedKeys.Add((string)chapters[i]);
        }
    }
    /// <summary>
    /// From the anthology's default slot, collects the records that belong to the anthology and are
    /// untouched: both Progress values are -1 and Phase is 0. Each is encoded with its slot.
    /// Example: story 345 in slot 2 gives 2000345. Without a saved anthology state, the result is
    /// an empty array.
    /// </summary>
    public JSONArray GetCleanStoryKeys(int anthologyIndex) {
        JSONArray result = new JSONArray();
        SaveSlotData anthologySave = FindAnthologyState(anthologyIndex);
        if (anthologySave != null) {
            // Only the default slot is scanned; slot is fixed and only i advances.
            for (int slot = anthologySave.DefaultSlot, i = 0; i < slotRecords[slot].Count; i += 1) {
                if (AssetQueries.IsStoryAvailableForAnthology(slotRecords[slot][i].State.Index, anthologyIndex) && slotRecords[slot][i].State.Progress[0] == slotRecords[slot][i].State.Progress[1] && slotRecords[slot][i].State.Progress[0] == -1 && slotRecords[slot][i].State.Phase == 0) {
                    result.Add(EncodeStoryKey(slotRecords[slot][i].State.Index, slot));
                }
            }
        } else {
            AppUtilities.DiscardNoticeJ("Account.GetCleanStoriesV2(): tempAnthologySave is null");
        }
        AppUtilities.DiscardNoticeJ("Account.GetCleanStoriesV2():" + result.ToString());
        return result;
    }
    /// <summary>
    /// Rebuilds the array without any occurrence of cardId. The serialized forms are compared, so
    /// the session is marked dirty only when something was actually removed.
    /// </summary>
    public void RemoveTradedCard(int cardId) {
        if (TradeGiftCodes.Count == 0) {
            return;
        }
        JSONArray remaining = new JSONArray();
        for (int i = 0; i < TradeGiftCodes.Count; i += 1) {
            if (TradeGiftCodes[i].AsInt != cardId) {
                remaining.Add(TradeGiftCodes[i].AsInt);
            }
        }
        try {
            if (!TradeGiftCodes.ToString().Equals(remaining.ToString()) && CurrentSession != null) {
                AppUtilities.IgnoreMessageA("Trading/Wished cards userPublicProfile.modified = true hit");
                CurrentSession.IsDirty = true;
            }
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        TradeGiftCodes = remaining;
    }
    public ChapterTheme GetProfileStateRef() {
        return CurrentMode;
    }
    public double GetSecondsSinceLastReset() {
        return (DateTime.Now - LastSavedAt).TotalSeconds;
    }
    /// <summary>
    /// Leaves target unchanged unless some "sto" entry has an "sslind" above 0, with a missing
    /// "sslind" counting as 0. Otherwise, entries are grouped into BucketCount arrays by that
    /// index. Slot 0 is written back as "sto" and slot n as "sto"+n, and empty buckets are omitted.
    /// Example: indexes 0, 2, 2 give "sto" with 1 entry and "sto2" with 2.
    /// </summary>
    private void ResolveSaveSlots(JSONObject target) {
        AppUtilities.IgnoreMessageA("Account.ResolveSaveSlots(): Start");
        try {
            if (target["sto"] != null) {
                JSONArray stored = target["sto"].AsArray;
                bool needsSharing = false;
                for (int i = 0; i < stored.Count; i += 1) {
                    JSONObject entry = stored[i].AsObject;
                    int slotIndex = 0;
                    if (entry["sslind"] != null) {
                        slotIndex = entry["sslind"].AsInt;
                    }
                    if (slotIndex > 0) {
                        needsSharing = true;
                        break;
                    }
                }
                if (!needsSharing) {
                    AppUtilities.IgnoreMessageA("Account.ResolveSaveSlots(): Slots sharing not needed");
                    return;
                }
                // The entries are still held in stored and are re-added by bucket below.
                target.Remove("sto");
                JSONArray[] buckets = new JSONArray[BucketCount];
                for (int i = 0; i < buckets.Length; i += 1) {
                    buckets[i] = new JSONArray();
                }
                for (int i = 0; i < stored.Count; i += 1) {
                    JSONObject entry = stored[i].AsObject;
                    int slotIndex = 0;
                    if (entry["sslind"] != null) {
                        slotIndex = entry["sslind"].AsInt;
                    }
                    // Entries whose index is BucketCount or higher are dropped, and a notice is
                    // logged.
                    if (slotIndex < buckets.Length) {
                        buckets[slotIndex].Add(entry);
                    } else {
                        AppUtilities.DiscardNoticeJ("Account.ResolveSaveSlots(): saveSlotIndex is bigger than max slots count.");
                    }
                }
                int outCount = 0;
                for (int slot = 0; slot < buckets.Length; slot += 1) {
                    if (buckets[slot].Count > 0) {
                        if (slot == 0) {
                            target.Add("sto", buckets[slot]);
                            AppUtilities.IgnoreMessageA("Account.ResolveSaveSlots(): out sto:" + buckets[slot].Count.ToString());
                        } else {
                            target.Add("sto" + slot.ToString(), buckets[slot]);
                            AppUtilities.IgnoreMessageA("Account.ResolveSaveSlots(): out sto" + slot.ToString() + ":" + buckets[slot].Count.ToString());
                        }
                        // Totals the entries written out; the log line compares this with the
                        // input count, so dropped entries show up as a difference.
                        outCount += buckets[slot].Count;
                    }
                }
                AppUtilities.IgnoreMessageA("Account.ResolveSaveSlots(): in:" + stored.Count.ToString() + ", out:" + outCount.ToString());
            } else {
                AppUtilities.DiscardNoticeJ("Account.ResolveSaveSlots(): _target is missing 'sto'");
            }
        } catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        AppUtilities.IgnoreMessageA("Account.ResolveSaveSlots(): End");
    }
    /// <summary>
    /// Sets sync level 1 on every record in every slot, unlike RefreshStoryLocks, which sets 0.
    /// </summary>
    public void UnlockAllStories() {
        for (int slot = 0; slot < slotRecords.Length; slot += 1) {
            for (int entry = 0; entry < slotRecords[slot].Count; entry += 1) {
                slotRecords[slot][entry].State.SetSyncLevelA(1);
            }
        }
    }
    /// <summary>
    /// Returns the ids of the given anthologies whose stories are all available and whose last
    /// story has every chapter available, minus those that GetCompletedAnthologyIds reports as
    /// completed. On an exception, the ids gathered so far are returned.
    /// </summary>
    public List<int> GetFullyReleasedAnthologies2(List<AssetAnthology> anthologies) {
        List<int> result = new List<int>();
        List<int> completed = GetCompletedAnthologyIds();
        try {
            for (int i = 0; i < anthologies.Count; i += 1) {
                if (anthologies[i].header.maxStories == anthologies[i].header.availableStories.Count) {
                    AssetStoryHeader lastStory = AssetQueries.GetStoryHeader(anthologies[i].header.availableStories[anthologies[i].header.availableStories.Count - 1]);
                    if (null != lastStory && lastStory.availableChaptersCount == lastStory.totalChaptersCount && !completed.Contains(anthologies[i].header.index)) {
                        result.Add(anthologies[i].header.index);
                    }
                }
            }
        } catch (Exception ex) {
            AppUtilities.DiscardNoticeJ("Account.SRAGetFullyReleasedAnthologiesAndNeverFinished(), exception:" + ex.ToString());
        }
        return result;
    }
    /// <summary>
    /// Keeps PendingIds free of duplicates.
    /// </summary>
    public void AddUnlockedId(int id) {
        if (!PendingIds.Contains(id)) {
            PendingIds.Add(id);
        }
    }
    /// <summary>
    /// Replaces UnlockedChapters, then calls FilterPendingIds.
    /// </summary>
    public void LoadSharedSlots(JSONArray data) {
        UnlockedChapters = AppUtilities.ParseIntsAll(data);
        FilterPendingIds();
    }
    public bool IsReadyToSync() {
        return HasAnyFlagSet();
    }
    /// <summary>
    /// Replaces BlockedIds with the parsed integers.
    /// </summary>
    public void LoadSavedSlots(JSONArray data) {
        BlockedIds = AppUtilities.ParseIntsAll(data);
    }
}
