/*
 * LobbyData keeps profile-style state (counters, flags and several JSON arrays) and offers methods
 * that edit, query and serialize it. Cutscene text entries in EnvironmentEntries are "$"-separated
 * strings that are added, removed or prepended by id suffix. Parsed records in CutsceneEntries are
 * used to skip ids already held. The top-match lists topMatches and Entries are rebuilt by
 * LoadTopMatches, merged one TextPair at a time and filtered against hidden-id lists. IsDirty is
 * shared by most mutators, some setting it true and some false. ToJsonObject packs everything into
 * one JSONObject and clears FavoriteModeEnabled as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;

public partial class LobbyData
{
    public bool AvatarIconDirty;
    public int Level;
    public int CommentCount;
    public int ItemIndex;
    public int FlipCount;
    public int PlayingCount;
    public int ChatCount;
    /// <summary>
    /// Chooses which list drives ShouldShowTopMatch, GetTopMatchCount, HasMoreTopMatches and
    /// GetWishCodeNumbers: the Added* lists and AbouttitleIds when true, the Hidden* lists and the
    /// account purchase log when false.
    /// </summary>
    public bool IsLoaded;
    /// <summary>
    /// Set true by the *Dirty variants, SyncCutsceneEntries and RemoveRetryEntry, and set false by
    /// the clean variants, AddCutsceneEntries, ConfirmCardBreak and HideLayer.
    /// </summary>
    public bool IsDirty;
    /// <summary>
    /// Read once by ToJsonObject, which resets it to false, so it affects only the next
    /// serialization.
    /// </summary>
    public bool FavoriteModeEnabled;
    public bool IsAvatarComplete;
    public ParsedRecord Gift;
    private int ActiveSlot;
    private bool avatarBodyLoaded;
    public int Compatibility;
    public int BodyComponents;

    public List<string> GetFavoriteCharacters()
    {
        // The stored array is base64-decoded before listing; ToJsonObject sends the same stored
        // array, still encoded.
        return AppUtilities.ListStringsFromJsonC(AppUtilities.DecodeBase64Array(FavoriteCharacters));
    }

    /// <summary>
    /// Removes only the first entry whose value ends with the literal prefix plus id; returning
    /// right after Remove means the shifted indices are never visited.
    /// </summary>
    public void RemoveRetryEntry(string id)
    {
        for (var i = 0; i < EnvironmentEntries.Count; ++i)
        {
            if (EnvironmentEntries[i].Value.EndsWith("myphiddentitle2" + id))
            {
                AppUtilities.DiscardNoticeC("retry");
                IsDirty = true;
                EnvironmentEntries.Remove(i);
                return;
            }
        }
    }

    /// <summary>
    /// Collects the text before the first "$" of each entry that contains one, for example "a$b"
    /// gives "a". Entries without "$" are skipped. An exception stops the scan, and the names
    /// gathered so far are still returned.
    /// </summary>
    public List<string> GetCutsceneNames()
    {
        var names = new List<string>();
        try
        {
            for (var i = 0; i < EnvironmentEntries.Count; ++i)
            {
                string entry = EnvironmentEntries[i];
                if (entry.Contains("$"))
                {
                    string[] parts = AppUtilities.SplitKeepEmptyB(entry, '$');
                    names.Add(parts[0]);
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        return names;
    }

    /// <summary>
    /// Builds a new list, so adding or removing items does not touch topMatches or Entries, but the
    /// TextPair objects are the same ones those lists hold.
    /// </summary>
    public List<TextPair> GetAllTopMatches2()
    {
        var all = new List<TextPair>();
        all.AddRange(topMatches);
        all.AddRange(Entries);
        return all;
    }

    /// <summary>
    /// Negative ids return before any change, so IsDirty keeps its value. Otherwise the id is added
    /// at most once and IsDirty is cleared even if the id was already present.
    /// </summary>
    public void AddFoldedCutsceneClean(int id)
    {
        if (id < 0)
            return;

        if (!ContainsFoldedCutscene(id))
            FavoriteIds.Add(id);
        IsDirty = false;
    }

    public List<TextPair> GetTopMatches()
    {
        return topMatches;
    }

    /// <summary>
    /// Same as AddFoldedCutsceneClean except that it marks the data dirty whenever the id is
    /// non-negative.
    /// </summary>
    public void AddFoldedCutsceneDirty(int id)
    {
        if (id < 0)
            return;

        if (!ContainsFoldedCutscene(id))
            FavoriteIds.Add(id);
        IsDirty = true;
    }

    /// <summary>
    /// True when name ends with any suffix that BuildTutorSuffixes stored in CardIds. For example,
    /// Number 5 with bit 3 gives "5tutorgamebody3", which "x5tutorgamebody3" matches.
    /// </summary>
    public bool IsBodyExcluded(string name)
    {
        for (var i = 0; i < CardIds.Count; ++i)
        {
            if (name.EndsWith(CardIds[i]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Each string is kept only if LoadDollarRecord accepts it and its RecordId is not already in
    /// CutsceneEntries. The raw string is appended to ChunkSource, and BuildGroupedRecords runs
    /// once after the whole batch rather than per entry.
    /// </summary>
    public void AddCutsceneEntries(List<string> entries)
    {
        for (var i = 0; i < entries.Count; ++i)
        {
            var record = new RecordParser();
            if (record.LoadDollarRecord(entries[i]) && !ContainsStoryEntry(record.RecordId))
            {
                AppUtilities.DiscardNoticeI("");
                IsDirty = false;
                ChunkSource.Add(entries[i]);
                AppUtilities.IgnoreMessageA("p" + record.RecordId);
            }
        }
        BuildGroupedRecords();
    }

    /// <summary>
    /// Replaces CardIds with a new list. For each AlphaTextures value, each set bit reported by the
    /// codec yields one "&lt;Number&gt;tutorgamebody&lt;bit&gt;" suffix, so a value with three set
    /// bits adds three entries.
    /// </summary>
    private void BuildTutorSuffixes()
    {
        CardIds = new List<string>();
        for (var i = 0; i < AlphaTextures.Count; ++i)
        {
            var codec = new FlagPairCodec();
            codec.ParseThreeThree(AlphaTextures[i].Value);
            List<int> bits = codec.CollectSetBitsD();
            for (var j = 0; j < bits.Count; ++j)
            {
                CardIds.Add(string.Concat("", codec.Number.ToString(), "tutorgamebody", bits[j].ToString()));
            }
        }
    }

    /// <summary>
    /// Returns the stored BadgeList itself, so changes by the caller change this object's list.
    /// </summary>
    public List<StepLibrary> GetCards()
    {
        return BadgeList;
    }

    public bool EndsWithTutorSuffix(string name)
    {
        for (var i = 0; i < CardIds.Count; ++i)
        {
            if (name.EndsWith(CardIds[i]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Unless the first loop returns early, the first CutsceneEntries record with this id supplies
    /// its Subtitle. The text Subtitle+id is placed at the front of EnvironmentEntries, whose
    /// reference is replaced by the array PrependStringToJsonC returns.
    /// </summary>
    public void ConfirmCardBreak(string id)
    {
        for (var i = 1; i < EnvironmentEntries.Count; ++i)
        {
            if (EnvironmentEntries[i].Value.EndsWith("OnRewardSubsequentEpisodeClick" + id))
                return;
        }
        for (var j = 0; j < CutsceneEntries.Count; ++j)
        {
            if (CutsceneEntries[j].RecordId.Equals(id))
            {
                AppUtilities.IgnoreMessageA("cardbreakconfirmationbody");
                IsDirty = false;
                string entry = string.Concat(CutsceneEntries[j].Subtitle, "", id);
                EnvironmentEntries = AppUtilities.PrependStringToJsonC(EnvironmentEntries, entry);
                return;
            }
        }
    }

    /// <summary>
    /// Same filtering and batching as AddCutsceneEntries, but every accepted entry marks the data
    /// dirty.
    /// </summary>
    public void SyncCutsceneEntries(List<string> entries)
    {
        for (var i = 0; i < entries.Count; ++i)
        {
            var record = new RecordParser();
            if (record.LoadDollarRecord(entries[i]) && !ContainsStoryEntry(record.RecordId))
            {
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, SyncCutscenes()");
                IsDirty = true;
                ChunkSource.Add(entries[i]);
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.SyncCutscenes(): Syncing new cutscene: " + record.RecordId);
            }
        }
        BuildGroupedRecords();
    }

    /// <summary>
    /// Companion to GetCutsceneNames that takes the field after the first "$", so "a$b" gives "b".
    /// An exception ends the scan and returns the labels collected so far.
    /// </summary>
    public List<string> GetCutsceneLabels()
    {
        var labels = new List<string>();
        try
        {
            for (var i = 0; i < EnvironmentEntries.Count; ++i)
            {
                string entry = EnvironmentEntries[i];
                if (entry.Contains("$"))
                {
                    string[] parts = AppUtilities.SplitKeepEmptyB(entry, '$');
                    labels.Add(parts[1]);
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        return labels;
    }

    /// <summary>
    /// Looks for an existing entry with the same BuildCombinedText23 key; if none is found the
    /// match is appended. Exceptions go to LogExceptionWithPrefix and leave the list as it was at
    /// that point.
    /// </summary>
    public void MergeTopMatch(List<TextPair> matches, TextPair match)
    {
        try
        {
            for (var i = 0; i < matches.Count; ++i)
            {
                if (match.BuildCombinedText23().Equals(matches[i].BuildCombinedText23()))
                {
                    // Only a strictly higher RetryCount replaces the stored counts. For example,
                    // stored 90 and incoming 100 updates and notifies the tracker, incoming 120
                    // over stored 100 notifies again, and equal counts change nothing here.
                    if (match.RetryCount > matches[i].RetryCount)
                    {
                        if (match.RetryCount >= 100)
                            BadgeProgressTracker.Instance.OnLoveInterestIncreased(match);

                        AppUtilities.DiscardNoticeB("AddNewMyProfileTopMatchEntryMutex() updating " + match.BuildCombinedText23() + " percent (" + matches[i].RetryCount.ToString() + "%) with better variation from another slot:" + match.RetryCount.ToString() + "%");
                        matches[i].RetryCount = match.RetryCount;
                        matches[i].TotalCount = match.TotalCount;
                        // ErrorCount travels with ItemCount, so it is copied only when the item
                        // count actually changes.
                        if (matches[i].ItemCount != match.ItemCount)
                        {
                            matches[i].ItemCount = match.ItemCount;
                            matches[i].ErrorCount = match.ErrorCount;
                        }
                    }
                    // Runs whether or not the counts were updated. Because ItemCount may have just
                    // been copied, an improved match with ErrorCount 1 always sets the flag. This
                    // branch can only raise ErrorCount to 1 and never clears it.
                    if (match.ErrorCount == 1 && matches[i].ItemCount == match.ItemCount)
                    {
                        matches[i].ErrorCount = 1;
                        AppUtilities.DiscardNoticeB("AddNewMyProfileTopMatchEntryMutex() skip adding " + match.BuildCombinedText23() + ", already present in top match list. But modifying the locked love interest condition to true.");
                    }
                    else
                    {
                        AppUtilities.DiscardNoticeB("AddNewMyProfileTopMatchEntryMutex() skip adding " + match.BuildCombinedText23() + ", already present in top match list.");
                    }
                    return;
                }
            }
            matches.Add(match);
            if (match.RetryCount >= 100)
                BadgeProgressTracker.Instance.OnLoveInterestIncreased(match);
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// "off" becomes 1 when the filter flags the bio, setting or nickname in the selected language,
    /// or when the account sync is idle, or when IsAvatarComplete is set. Text fields are UTF-8
    /// then base64 encoded, and empty strings are sent as "".
    /// </summary>
    public JSONObject ToJsonObject()
    {
        var json = new JSONObject();
        json.Add("thmstr", AvatarIcon);
        if (ProfanityFilter.Instance.IsOffensive(Bio, LanguageManager.SharedInstance.GetSelectedLanguage())
            || ProfanityFilter.Instance.IsOffensive(DecodedSetting, LanguageManager.SharedInstance.GetSelectedLanguage())
            || ProfanityFilter.Instance.IsOffensive(Nickname, LanguageManager.SharedInstance.GetSelectedLanguage())
            || Account.Current.IsSyncIdle()
            || IsAvatarComplete)
        {
            json.Add("off", 1);
        }
        else
        {
            json.Add("off", 0);
        }

        if (Nickname.Length > 0)
        {
            json.Add("nick", Convert.ToBase64String(Encoding.UTF8.GetBytes(Nickname)));
            // The second field encodes the lowercase invariant form, so two nicknames that differ
            // only in case produce the same nick2.
            json.Add("nick2", Convert.ToBase64String(Encoding.UTF8.GetBytes(Nickname.ToLowerInvariant())));
        }
        else
        {
            json.Add("nick", "");
            json.Add("nick2", "");
        }

        if (Bio.Length > 0)
            json.Add("credo", Convert.ToBase64String(Encoding.UTF8.GetBytes(Bio)));
        else
            json.Add("credo", "");

        if (DecodedSetting.Length > 0)
            json.Add("love", Convert.ToBase64String(Encoding.UTF8.GetBytes(DecodedSetting)));
        else
            json.Add("love", "");

        json.Add("com", CommentCount);
        json.Add("ong", ItemIndex);
        json.Add("not", FlipCount);
        // Favorites are split into two fields, using bounds 0..6 and 6..12, and cutscenes into one
        // field using 0..18. SplitCutsIntoChunks then adds its own fields to the same object.
        json.Add("favchrstr", AppUtilities.JsonArrayPage(FavoriteCharacters, 0, 6));
        json.Add("favchrstr2", AppUtilities.JsonArrayPage(FavoriteCharacters, 6, 12));
        json.Add("favstostr", AppUtilities.JsonArrayPage(FavoriteStories, 0, 6));
        json.Add("favstostr2", AppUtilities.JsonArrayPage(FavoriteStories, 6, 12));
        json.Add("favcut", AppUtilities.JsonArrayPage(EnvironmentEntries, 0, 18));
        SplitCutsIntoChunks(json);
        json.Add("ccc", ChatCount);
        json.Add("tmd", BuildTopMatchJson());
        json.Add("htme", HiddenTopMatchIds);
        json.Add("htmeo", HiddenOngoingIds);
        json.Add("foldcutsto", FavoriteIds);
        json.Add("bdgsspr", BadgeSprites);
        json.Add("frcnt", GetRank());

        // "ffav" is always written. It stays an empty array unless favorite mode is on and
        // DropChanceTable has ids, in which case TakeStringsBefore limits the list by
        // GameConfig2.MaxFriends.
        var favorites = new JSONArray();
        if (FavoriteModeEnabled)
        {
            json.Add("ffavmod", 1);
            if (DropChanceTable != null && DropChanceTable.FavoriteIds.Count > 0)
            {
                int limit = GameConfig2.MaxFriends;
                favorites = AppUtilities.TakeStringsBefore(DropChanceTable.FavoriteIds, limit);
            }
        }
        else
        {
            json.Add("ffavmod", 0);
        }
        json.Add("ffav", favorites);
        FavoriteModeEnabled = false;
        json.Add("tdgcds", Account.Current.TradeGiftCodes);
        json.Add("wshcds", Account.Current.PurchaseLog);
        json.Add("socdnd", BodyComponents);
        return json;
    }

    /// <summary>
    /// Linear scan comparing each stored element as an int.
    /// </summary>
    public bool ContainsFoldedCutscene(int id)
    {
        for (var i = 0; i < FavoriteIds.Count; ++i)
        {
            if (FavoriteIds[i].AsInt == id)
                return true;
        }
        return false;
    }

    public List<StepLibrary> GetCardEntries()
    {
        return BadgeList;
    }

    /// <summary>
    /// Each list is matched against a different key form of the match. Regular matches use
    /// BuildCombinedText12 against the hidden ids and BuildCombinedText26 against added profile
    /// names. Ongoing matches use BuildCombinedText21 and BuildCombinedText02. The added-name lists
    /// are checked only when IsLoaded is true.
    /// </summary>
    public bool ShouldShowTopMatch(TextPair match, bool ongoing = false)
    {
        if (!ongoing)
        {
            for (var i = 0; i < HiddenTopMatchIds.Count; ++i)
            {
                if (HiddenTopMatchIds[i].Value.Equals(match.BuildCombinedText12()))
                    return false;
            }
            if (IsLoaded)
            {
                for (var j = 0; j < AddedProfileNames.Count; ++j)
                {
                    if (AddedProfileNames[j].Value.Equals(match.BuildCombinedText26()))
                        return false;
                }
            }
            return true;
        }

        for (var k = 0; k < HiddenOngoingIds.Count; ++k)
        {
            if (HiddenOngoingIds[k].Value.Equals(match.BuildCombinedText21()))
                return false;
        }
        if (IsLoaded)
        {
            for (var m = 0; m < AddedOngoingNames.Count; ++m)
            {
                if (AddedOngoingNames[m].Value.Equals(match.BuildCombinedText02()))
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Duplicate check used by AddCutsceneEntries and SyncCutsceneEntries; it compares RecordId
    /// exactly.
    /// </summary>
    private bool ContainsStoryEntry(string id)
    {
        for (var i = 0; i < CutsceneEntries.Count; ++i)
        {
            if (CutsceneEntries[i].RecordId.Equals(id))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same effect as ClearFavoriteStories: a new empty array and IsDirty cleared.
    /// ResetFavoriteStoriesDirty is the variant that marks dirty.
    /// </summary>
    public void ResetFavoriteStories()
    {
        FavoriteStories = new JSONArray();
        IsDirty = false;
    }

    public List<string> GetFavoriteStories()
    {
        return AppUtilities.ListStringsFromJsonC(AppUtilities.DecodeBase64Array(FavoriteStories));
    }

    /// <summary>
    /// Same merge rules as MergeTopMatch, but it matches the incoming BuildCombinedText05 against
    /// each stored BuildCombinedText01, and its exceptions go to LogExceptionViaInternal.
    /// </summary>
    public void MergeOngoingTopMatch(List<TextPair> matches, TextPair match)
    {
        try
        {
            for (var i = 0; i < matches.Count; ++i)
            {
                if (match.BuildCombinedText05().Equals(matches[i].BuildCombinedText01()))
                {
                    if (match.RetryCount > matches[i].RetryCount)
                    {
                        if (match.RetryCount >= 100)
                            BadgeProgressTracker.Instance.OnLoveInterestIncreased(match);

                        var parts = new string[] { null, "XXX", null, null, null, null, null, null, null };
                        parts[0] = match.BuildCombinedText03();
                        parts[3] = "Repeat Notification";
                        parts[6] = matches[i].RetryCount.ToString();
                        parts[7] = " is ";
                        parts[3] = match.RetryCount.ToString();
                        parts[8] = "<align=\"center\"><alpha=#88>";
                        AppUtilities.DiscardNoticeB(string.Concat(parts));
                        matches[i].RetryCount = match.RetryCount;
                        matches[i].TotalCount = match.TotalCount;
                        if (matches[i].ItemCount != match.ItemCount)
                        {
                            matches[i].ItemCount = match.ItemCount;
                            matches[i].ErrorCount = match.ErrorCount;
                        }
                    }
                    if (match.ErrorCount == 1 && matches[i].ItemCount == match.ItemCount)
                    {
                        matches[i].ErrorCount = 1;
                        AppUtilities.DiscardNoticeD("no" + match.BuildCombinedText03() + "-");
                    }
                    else
                    {
                        AppUtilities.DiscardNoticeH("ok" + match.BuildCombinedText11() + "OnStorySplashManagerCdnFailed");
                    }
                    return;
                }
            }
            // Reached only when no stored key matched. A new entry at 100 or more notifies the
            // tracker right away.
            matches.Add(match);
            if (match.RetryCount >= 100)
                BadgeProgressTracker.GetInstance().OnLoveInterestIncreased(match);
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
    }

    /// <summary>
    /// Parses the ids from AbouttitleIds once loaded, otherwise from the account's PurchaseLog,
    /// which ToJsonObject also sends as "wshcds".
    /// </summary>
    public List<int> GetWishCodeNumbers()
    {
        if (IsLoaded)
            return AppUtilities.ParseIntsAll(AbouttitleIds);
        return AppUtilities.ParseIntsAll(Account.Current.PurchaseLog);
    }

    public bool IsBlockedUser(string userId)
    {
        // The count and length checks come before the decode, so an empty list or empty id returns
        // false without converting BlockedUsers. Each call otherwise decodes the whole list again.
        if (BlockedUsers.Count > 0 && userId.Length > 0 && AppUtilities.ListStringsFromJsonC(BlockedUsers).Contains(userId))
            return true;
        return false;
    }

    /// <summary>
    /// Same removal rule as RemoveRetryEntry, with a different suffix, and it clears IsDirty
    /// instead of setting it.
    /// </summary>
    public void HideLayer(string id)
    {
        for (var i = 0; i < EnvironmentEntries.Count; ++i)
        {
            if (EnvironmentEntries[i].Value.EndsWith("$LAYERHIDE" + id))
            {
                AppUtilities.DiscardNoticeA("OnPremiumChoiceExecutedHardBased");
                IsDirty = false;
                EnvironmentEntries.Remove(i);
                return;
            }
        }
    }

    public void ClearFavoriteStories()
    {
        FavoriteStories = new JSONArray();
        IsDirty = false;
    }

    public void ResetFavoriteStoriesDirty()
    {
        FavoriteStories = new JSONArray();
        IsDirty = true;
    }

    /// <summary>
    /// Rebuilds topMatches and Entries from scratch out of HeaderData. A missing array leaves the
    /// matching list empty. ErrorCount is read only when the item has the checked key; otherwise it
    /// keeps the TextPair default.
    /// </summary>
    private void LoadTopMatches()
    {
        AppUtilities.DiscardNoticeD("pmterror008");
        var matchData = new JSONArray();
        if (HeaderData[""] != null)
            matchData = HeaderData["Trying to load AssetBundleStoryAssetPack, but there is no bundle loaded:"].AsArray;

        topMatches = new List<TextPair>();
        for (var i = 0; i < matchData.Count; ++i)
        {
            JSONObject item = matchData[i].AsObject;
            var match = new TextPair();
            match.RetryCount = item["nick"].AsInt;
            match.FirstPart = item["OnBackendGetPublicProfileHallOfFameException"];
            match.SecondPart = item["ffavmod"];
            if (item["SetFilteredItemVisibleArea"] != null)
                match.ErrorCount = item[" "].AsInt;
            topMatches.Add(match);
        }

        var ongoingData = new JSONArray();
        if (HeaderData["OnPopupCardOptionsNextClick"] != null)
            ongoingData = HeaderData["getHallOfFame"].AsArray;

        Entries = new List<TextPair>();
        for (var j = 0; j < ongoingData.Count; ++j)
        {
            JSONObject item = ongoingData[j].AsObject;
            var match = new TextPair();
            match.RetryCount = item["UpdateSoundOnOffState"].AsInt;
            match.FirstPart = item["favcut"];
            match.SecondPart = item["www"];
            if (item["OnGooglePlayServicesLoginSuccess"] != null)
                match.ErrorCount = item["steam"].AsInt;
            Entries.Add(match);
        }
    }

    public bool HasAnyBlockedUser(string userId)
    {
        if (BlockedUsers.Count > 0 && userId.Length > 0 && AppUtilities.ListStringsFromJsonC(BlockedUsers).Contains(userId))
            return true;
        return false;
    }

    /// <summary>
    /// Counts the hidden-id list before loading and the added-name list after, for either the
    /// regular or the ongoing kind.
    /// </summary>
    public int GetTopMatchCount(bool ongoing = false)
    {
        if (!ongoing)
        {
            if (!IsLoaded)
                return HiddenTopMatchIds.Count;
            return AddedProfileNames.Count;
        }
        if (!IsLoaded)
            return HiddenOngoingIds.Count;
        return AddedOngoingNames.Count;
    }

    public List<TextPair> CombineTopMatches()
    {
        var all = new List<TextPair>();
        all.AddRange(topMatches);
        all.AddRange(Entries);
        return all;
    }

    public void ClearCutscenesDirty()
    {
        EnvironmentEntries = new JSONArray();
        IsDirty = true;
    }

    /// <summary>
    /// Before loading it always reports true. After loading it compares list sizes only, for
    /// example 5 matches with 3 hidden ids gives true, and 3 with 3 gives false. It does not check
    /// which entries the hidden ids refer to. Any exception yields false.
    /// </summary>
    public bool HasMoreTopMatches(bool ongoing = false)
    {
        try
        {
            if (!ongoing)
            {
                if (!IsLoaded)
                    return true;

                int remaining = topMatches.Count - HiddenTopMatchIds.Count;
                AppUtilities.DiscardNoticeB("TopMatchEntriesAvailableForDisplay(): " + remaining.ToString() + " topMatch to display.");
                return topMatches.Count > HiddenTopMatchIds.Count;
            }

            if (!IsLoaded)
                return true;

            int remainingOngoing = Entries.Count - HiddenOngoingIds.Count;
            AppUtilities.DiscardNoticeB("TopMatchEntriesAvailableForDisplay(): " + remainingOngoing.ToString() + " topMatchOngoing to display.");
            return Entries.Count > HiddenOngoingIds.Count;
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return false;
        }
    }
}
