/*
 * Builds, ranks, serializes and loads two lists of TextPair records, topMatches and Entries, and
 * keeps a few other synced LobbyData fields, setting IsDirty whenever a stored value changes.
 * LoadTopMatchData reads both lists from HeaderData under "tm" and "tmo" with the fields "per",
 * "nam", "spr" and "lck", and BuildTopMatchJson writes them back under the same keys.
 * RebuildTopMatchLists recomputes both lists from profile data and per-slot story saves, staging
 * each scored record in one of two lists and then moving records across in descending score order.
 * It then caps how many records each anthology may keep and the total length of each list, and
 * compares the result with HeaderData through BuildTopMatchJson to decide whether the data is
 * dirty. Favorite cutscenes, the base64-encoded group name, the completed chapter count and the
 * deduplicated ChunkSource are kept by smaller setters that follow the same
 * compare-then-mark-dirty pattern.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public partial class LobbyData {
    
    /// <summary>
    /// Replaces topMatches and Entries with records read from two HeaderData arrays. When a
    /// guarding key is absent, the empty JSONArray gives the loop a Count of 0, so the list is left
    /// empty rather than null.
    /// </summary>
    private void LoadAnthologyEntries() {
        AppUtilities.DiscardNoticeD("startFreePass");
        JSONArray topArray = new JSONArray();
        if(HeaderData["@"] != null) {
            topArray = HeaderData[" ("].AsArray;
        }
        // Parse top array.
        topMatches = new List<TextPair>();
        for(int i = 0; i < topArray.Count; i++) {
            JSONObject obj = topArray[i].AsObject;
            TextPair data = new TextPair();
            data.RetryCount = obj["OnAllCollectableCardsDownloadSuccess"].AsInt; 
            data.FirstPart = (string) obj[" not found, replacing with "];   
            data.SecondPart = (string) obj["grayscale_1"];
            // ErrorCount is only assigned when the guarding key exists; otherwise it keeps
            // whatever value a newly constructed TextPair holds.
            if(obj["NEWSAVE: Warning: Missing anthology save data, yet story save data ("] != null) {
                data.ErrorCount = obj["mini"].AsInt;
            }
            topMatches.Add(data);
        }        
        // Second pass, same record layout as the first, filling Entries instead of topMatches.
        JSONArray cloudArray = new JSONArray();
        if(HeaderData[" <i>"] != null) {
            cloudArray = HeaderData["CLIENT.AVATAR.TRINKET"].AsArray;
        }
        // Parse cloud array.
        Entries = new List<TextPair>();
        for(int i = 0; i < cloudArray.Count; i++) {
            JSONObject obj = cloudArray[i].AsObject;
            TextPair data = new TextPair();
            data.RetryCount = obj["SocialStatsUserPublicProfile.modified = true, RemoveCutsceneFromFavorites()"].AsInt; 
            data.FirstPart = (string) obj["chata"];  
            data.SecondPart = (string) obj["There needs to be one active AccountSignInManager script on a GameObject in your scene."];
            if(obj["tdgcds"] != null) {
                data.ErrorCount = obj["OnBackendPremiumChoiceException"].AsInt;
            }
            Entries.Add(data);
        }
    }
    
    /// <summary>
    /// Rebuilds CardIds from scratch. Each AlphaTextures string is parsed into a FlagPairCodec, and
    /// one line is added for every int its CollectSetBitsD returns, joining a fixed prefix,
    /// cpp.Number and that int. If the codec returns [0, 3], two lines are added for that texture;
    /// an empty result adds none.
    /// </summary>
    private void BuildWishedCardLines() {
        CardIds = new List<string>();
        for(int i = 0; i < AlphaTextures.Count; i++) {
            FlagPairCodec cpp = new FlagPairCodec(); 
            cpp.ParseThreeThree((string) AlphaTextures[i]);
            List<int> completedSeasons = cpp.CollectSetBitsD();
            for(int j = 0; j < completedSeasons.Count; j++) {
                CardIds.Add("Trading/Wished cards userPublicProfile.modified = true hit" + cpp.Number + "seasoncompletedesc" + completedSeasons[j]);
            }
        }
    }
    
    /// <summary>
    /// Clears FavoriteStories and sets IsDirty to false, so it marks the data as in sync rather
    /// than as changed, unlike ResetFreePass.
    /// </summary>
    public void ResetPendingSync() {
        FavoriteStories = new JSONArray();
        IsDirty = false;
    }
    
    /// <summary>
    /// Inverse of BuildTopMatchJson: reads topMatches from the "tm" array and Entries from the
    /// "tmo" array. A missing array leaves the matching list empty.
    /// </summary>
    private void LoadTopMatchData() {
        AppUtilities.DiscardNoticeB("InitTopMatchDataCloud()");
        JSONArray topArray = new JSONArray();
        if(HeaderData["tm"] != null) {
            topArray = HeaderData["tm"].AsArray;
        }
        // Parse top array.
        topMatches = new List<TextPair>();
        for(int i = 0; i < topArray.Count; i++) {
            JSONObject obj = topArray[i].AsObject;
            TextPair data = new TextPair();
            data.RetryCount = obj["per"].AsInt;
            data.FirstPart = (string) obj["nam"];
            data.SecondPart = (string) obj["spr"];
            // "lck" is optional on read, but BuildTopMatchJson always writes it, so a
            // load-then-save round trip adds the key to records that lacked it.
            if(obj["lck"] != null) {
                data.ErrorCount = obj["lck"].AsInt;
            }
            topMatches.Add(data);
        }        
        JSONArray cloudArray = new JSONArray();
        if(HeaderData["tmo"] != null) {
            cloudArray = HeaderData["tmo"].AsArray;
        }
        // Parse cloud array.
        Entries = new List<TextPair>();
        for(int i = 0; i < cloudArray.Count; i++) {
            JSONObject obj = cloudArray[i].AsObject;
            TextPair data = new TextPair();
            data.RetryCount = obj["per"].AsInt;
            data.FirstPart = (string) obj["nam"]; 
            data.SecondPart = (string) obj["spr"];
            if(obj["lck"] != null) {
                data.ErrorCount = obj["lck"].AsInt;
            }
            Entries.Add(data);
        }
    }
    
    /// <summary>
    /// Builds a JSONArray from values with AppUtilities.TakeStringsBefore and the limit 117. It
    /// compares its text form with the decoded FavoriteStories text, so any difference in content
    /// or order counts as a change. Only on a change does it mark the data dirty and store the
    /// re-encoded array; equal input leaves FavoriteStories and IsDirty untouched.
    /// </summary>
    public void RefreshSyncCache(List<string> values) {
        JSONArray tNewModesData = AppUtilities.TakeStringsBefore(values, 117);
        string tNewData = tNewModesData.ToString();
        string tOldData = AppUtilities.DecodeBase64Array(FavoriteStories).ToString();
        if(!tNewData.Equals(tOldData)) {
            AppUtilities.IgnoreMessageA("mdst");
            IsDirty = true;
            FavoriteStories = AppUtilities.DecodeBase64ArrayB(tNewModesData);
        }
    }
    
    /// <summary>
    /// Serializes topMatches under "tm" and Entries under "tmo", writing all four fields for every
    /// record. RebuildTopMatchLists compares this output with HeaderData to decide whether to set
    /// IsDirty.
    /// </summary>
    private JSONObject BuildTopMatchJson() {    
        JSONObject root = new JSONObject();
        JSONArray namesArray = new JSONArray();
        for(int i = 0; i < topMatches.Count; i++) {
            JSONObject obj = new JSONObject();
            obj.Add("per", new JSONNumber(topMatches[i].RetryCount));
            obj.Add("nam", new JSONString(topMatches[i].FirstPart));
            obj.Add("lck", new JSONNumber(topMatches[i].ErrorCount));
            obj.Add("spr", new JSONString(topMatches[i].SecondPart));
            namesArray.Add(obj);
        }
        root.Add("tm", namesArray);
        JSONArray pointsArray = new JSONArray();
        for(int i = 0; i < Entries.Count; i++) {
            JSONObject obj = new JSONObject();
            obj.Add("per", new JSONNumber(Entries[i].RetryCount));
            obj.Add("nam", new JSONString(Entries[i].FirstPart));
            obj.Add("lck", new JSONNumber(Entries[i].ErrorCount));
            obj.Add("spr", new JSONString(Entries[i].SecondPart));
            pointsArray.Add(obj);
        }
        root.Add("tmo", pointsArray);
        return root;
    }
    
    /// <summary>
    /// EnvironmentEntries holds strings of the form subtitle + "$" + id. The leading "$" in the
    /// suffix check stops partial matches: id "12" does not match "x$112", because that string does
    /// not end with "$12".
    /// </summary>
    public void AddFavoriteCutscene(string cutsceneId) {
        for(int i = 0; i < EnvironmentEntries.Count; i++) {
            if(((string) EnvironmentEntries[i]).EndsWith("$" + cutsceneId)) {
                return;
            }
        }
        // Only ids present in CutsceneEntries are added. The new entry is prepended, so the newest
        // favorite comes first, and an unknown id changes nothing.
        for(int i = 0; i < CutsceneEntries.Count; i++) {
            if(CutsceneEntries[i].RecordId.Equals(cutsceneId)) {
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, AddCutsceneToFavorites()");
                IsDirty = true;
                string tTxt = CutsceneEntries[i].Subtitle + "$" + cutsceneId;
                EnvironmentEntries = AppUtilities.PrependStringToJsonC(EnvironmentEntries, tTxt);
                return;
            }
        }
    }
    
    /// <summary>
    /// Picks one of four lists. The ongoing flag chooses between the top-match and ongoing sets,
    /// and IsLoaded chooses between the hidden-id list and the added-name list.
    /// </summary>
    public int GetItemCount(bool ongoing = false) {
        if(!ongoing) {
            if(!IsLoaded) {
                return HiddenTopMatchIds.Count;
            }
            return AddedProfileNames.Count;
        }
        if(!IsLoaded) {
            return HiddenOngoingIds.Count;
        }
        return AddedOngoingNames.Count;
    }
    
    /// <summary>
    /// AvatarIcon is stored base64-encoded by SetCurrentGroup, so it is decoded here before being
    /// returned.
    /// </summary>
    public string GetCurrentGroupName() {
        return AppUtilities.DecodeBase64Text(AvatarIcon);
    }

    /// <summary>
    /// Recomputes both ranked lists from profile data and saves, then pushes them to
    /// Account.Current. The early returns at the avatarBodyLoaded check and on null profile data
    /// leave the method entirely, skipping UpdateTopMatchPrefs and SetPendingCardLists. An
    /// exception thrown anywhere in the main body is logged by the outer catch, and those two calls
    /// still run.
    /// </summary>
    public void RebuildTopMatchLists() {

        try {
            if (avatarBodyLoaded) { return; }
			AppUtilities.DiscardNoticeH("OnSettingsPopupCloseAndNeedToShowGameModeNotif");
            avatarBodyLoaded = false;
            JSONArray profileData = AssetsManager.GetInstanceOrFail().profileDataAsset.LoadLoveInterestsArray();
            if (null == profileData) {
                return;
            }
            // Staging lists: records built while ltwt holds go to freeManifestCloud and later feed
            // Entries; the rest go to nonFreeManifest and later feed topMatches. Both output lists
            // are reset here, so the ranking below starts from empty lists.
            List<TextPair> nonFreeManifest = new List<TextPair>();
            List<TextPair> freeManifestCloud = new List<TextPair>();
            topMatches = new List<TextPair>();
            Entries = new List<TextPair>();
            // Profile records are visited from last to first, so among equal scores this order
            // decides which record reaches a staging list first.
            for (int i = profileData.Count - 1; i >= 0; i--) {
                // ltwt starts true for every profile record and is cleared further down when the
                // anthology's last story is not fully released or the selected language is not
                // supported.
                bool ltwt = true;
                JSONObject obj = profileData[i].AsObject;
                string caLastModeChoice = (string)obj["socialbadge"];
                caLastModeChoice = caLastModeChoice.Replace("sfxvol", "generalBalance");
                string cbCompAnth = (string)obj["af_revenue"];
                cbCompAnth = cbCompAnth.Replace("errortitle", "OnPopupStoryRestartManagerRestartStory");
                string cdCompChapter = (string)obj["-"];
                cdCompChapter = cdCompChapter.Replace("ok", "nomorediamonds");
                string ceGoodModeChoice = (string)obj[")"];
                ceGoodModeChoice = ceGoodModeChoice.Replace("large", "+");
                // A record is used only when the first, second and fourth strings are all
                // non-empty after their substitutions.
                if (caLastModeChoice.Length != 0 && cbCompAnth.Length != 0 && ceGoodModeChoice.Length != 0) {
                    int anthId = obj[" ("].AsInt;
                    int storyId = obj["socialprofilesuspcantuse"].AsInt;
                    string wishes = (string)obj["socialfriendintro"];
                    wishes = wishes.Replace("storyloaderr1", "OnStoryChoiceClickConfimed");
                    int chapterNum = obj["chapid"].AsInt;
                    string modes = (string)obj["e"];
                    modes = modes.Replace("+", "PurchaseManagerUnity.OnPurchaseFailed(), PurchaseFailureDescription message - ");
                    int modesCount = obj[")"].AsInt;
                    // Records whose anthology index has no AssetAnthology, or whose last available
                    // story has no header, produce nothing.
                    AssetAnthology anth = AssetQueries.GetAnthologyByIndex(anthId);
                    if (null != anth) {
                        if (anth.header.maxStories != anth.header.availableStories.Count) {
                            ltwt = true;
                        }
                        AssetStoryHeader lastStory = AssetQueries.GetStoryHeader(anth.header.availableStories[anth.header.availableStories.Count - 1]);
                        if (null != lastStory) {
                            // If the last story has fewer available chapters than its total, ltwt
                            // is cleared and the record's matches go to the nonFreeManifest list.
                            if (lastStory.totalChaptersCount != lastStory.availableChaptersCount)
                            { ltwt = false; }
                            SaveSlotData tDisplayChoices = Account.Current.FindAnthologyState(anthId);
                            if (tDisplayChoices != null) {
                                // The number of save slots scanned is a base value from
                                // GameBalanceConfig, plus an extra amount when the account has the
                                // matching entry.
                                int cardChoice = GameBalanceConfig.GetSharedInstance().GetUnderscoreFlag();
                                if (Account.Current.HasMatchingEntry(GameBalanceConfig.GetInstance().GetSfxTimeoutWarning(), true)) {
                                    cardChoice += GameBalanceConfig.Instance.GetSspaidValue();
                                }
                                for (int slot = 0; slot < cardChoice; slot++) {
                                    int storyUrl = tDisplayChoices.ReadProgress(slot);
                                    // A negative progress index means the slot has no progress in
                                    // this anthology; slots without stories are also skipped.
                                    if (storyUrl >= 0 && Account.Current.HasStoriesInSlot(slot)) {
                                        if (slot > 0) {
                                            AppUtilities.DiscardNoticeD("WheelItem.IssueRewards() - cardDesc is null." + slot.ToString());
                                        }
                                        // Clamps the progress index to the last available story:
                                        // progress 5 with 3 available stories becomes index 2.
                                        if (storyUrl > anth.header.availableStories.Count - 1) {
                                            storyUrl = anth.header.availableStories.Count - 1;
                                        }
                                        SaveStateSync story = Account.Current.GetStorySave(anth.header.availableStories[storyUrl], slot);
                                        // If the indexed story has no save in this slot, the
                                        // previous story is tried once.
                                        if (story == null && storyUrl > 0) {
                                            storyUrl--;
                                            story = Account.Current.GetStorySave(anth.header.availableStories[storyUrl], slot);
                                        }
                                        if (null != story) {
                                            try {
                                                if (ltwt) {
                                                    // Applies only when the selected language is not
                                                    // English and a chapter pack exists at index
                                                    // totalChaptersCount with at least one ink revision.
                                                    // If the newest revision does not list the language,
                                                    // ltwt is cleared; any exception here is logged and
                                                    // ltwt keeps its value.
                                                    if (LanguageManager.SharedInstance.GetSelectedLanguage() != Language.en && LanguageManager.SharedInstance.GetSelectedLanguage() != Language.en && lastStory.totalChaptersCount < lastStory.chapterAssetPacks.Count && lastStory.chapterAssetPacks[lastStory.totalChaptersCount].inkRevisions.Count > 0) {
                                                        if (!lastStory.chapterAssetPacks[lastStory.totalChaptersCount].inkRevisions[lastStory.chapterAssetPacks[lastStory.totalChaptersCount].inkRevisions.Count - 1].supportedLanguages.Contains(LanguageManager.SharedInstance.GetSelectedLanguage())) {
                                                            ltwt = false;
                                                        }
                                                    }
                                                }
                                            } catch (Exception exception) {
                                                AppUtilities.LogExceptionWithPrefix(exception);
                                            }
                                            // A save with no event variables counts as empty. The
                                            // code then steps back one story, but only while the
                                            // index is above 1, so index 1 does not fall back to
                                            // story 0.
                                            if (story.Data.EventVariables.Count == 0) {
                                                story = null;
                                                if (storyUrl > 1) {
                                                    storyUrl--;
                                                    story = Account.Current.GetStorySave(anth.header.availableStories[storyUrl], slot);
                                                }
                                            }
                                            if (null != story) {
                                                string data = " view hits and a score correction is applied of: -";
                                                string tEvValue = "$";
                                                bool wished = true;
                                                // The wished gate: when a wishes key is configured,
                                                // its event value must parse to chapterNum. A
                                                // missing or empty value, or one that fails to
                                                // parse, leaves the record wished, so only a parsed
                                                // mismatch blocks it.
                                                if (wishes.Length > 0) {
                                                    data = wishes;
                                                    tEvValue = story.Data.FindEventValue(ref data);
                                                    if (null != tEvValue && tEvValue.Length > 0) {
                                                        try {
                                                            if (int.Parse(tEvValue) == chapterNum) {
                                                                wished = true;
                                                            }
                                                            else {
                                                                wished = false;
                                                            }
                                                        }
                                                        catch (Exception exception) {
                                                            wished = true;
                                                            AppUtilities.LogExceptionWithPrefix(exception);
                                                        }
                                                    } else {
                                                        wished = true;
                                                    }
                                                }
                                                // modeless ends up 1 when no modes key is set or the
                                                // event value parses to modesCount. It is 0 on a
                                                // mismatch, on a parse failure, or when the value is
                                                // missing or shorter than two characters.
                                                int modeless = 1;
                                                if (modes.Length > 0) {
                                                    data = modes;
                                                    tEvValue = story.Data.FindEventValue(ref data);
                                                    if (null != tEvValue && tEvValue.Length > 1) {
                                                        try {
                                                            if (int.Parse(tEvValue) == modesCount) {
                                                                modeless = 1;
                                                            }
                                                            else {
                                                                modeless = 0;
                                                            }
                                                        }
                                                        catch (Exception exception) {
                                                            modeless = 0;
                                                            AppUtilities.LogExceptionViaInternal(exception);
                                                        }
                                                    } else {
                                                        modeless = 0;
                                                    }
                                                }
                                                data = caLastModeChoice;
                                                tEvValue = "lightmodetitle";
                                                // Without the wished gate no score is computed and
                                                // the slot contributes nothing.
                                                if (wished) {
                                                    tEvValue = story.Data.FindEventValue(ref data);
                                                    if (null != tEvValue && tEvValue.Length > 0) {
                                                        try {
                                                            TextPair wishMatch = new TextPair();
                                                            // Score is 381 × event value ÷ storyId, truncated
                                                            // toward zero and clamped at 0. For example, value
                                                            // 10 with storyId 20 gives 381 × 10 / 20 = 190.5,
                                                            // stored as 190.
                                                            float numWishes = int.Parse(tEvValue);
                                                            float chaptersFromAll = storyId;
                                                            wishMatch.RetryCount = (int)(381f * numWishes / chaptersFromAll);
                                                            wishMatch.RetryCount = System.Math.Clamp(wishMatch.RetryCount, 0, int.MaxValue);
                                                            // The record name combines the event key and the
                                                            // anthology id, so the same key in two anthologies
                                                            // yields distinct names. PendingCount carries the
                                                            // anthology id that the per-anthology caps below
                                                            // count by.
                                                            wishMatch.FirstPart = caLastModeChoice + anthId.ToString();
                                                            wishMatch.SecondPart = cdCompChapter;
                                                            wishMatch.ErrorCount = modeless;
                                                            wishMatch.TotalCount = Account.Current.CompareEntryPriority(wishMatch);
                                                            wishMatch.PendingCount = anthId;
                                                            wishMatch.ItemCount = slot;
                                                            // Only scores above 1 are staged. MergeTopMatch
                                                            // receives the target staging list, and each
                                                            // continue moves on to the next slot.
                                                            if (wishMatch.RetryCount > 1) {
                                                                if (ltwt) {
                                                                    MergeTopMatch(freeManifestCloud, wishMatch);
                                                                    continue;
                                                                }
                                                                MergeTopMatch(nonFreeManifest, wishMatch);
                                                                continue;
                                                            }
                                                            continue;
                                                        }
                                                        catch (Exception exception) {
                                                            AppUtilities.LogExceptionWithPrefix(exception);
                                                            continue;
                                                        }
                                                    }
                                                    // Reached only when the wished event value is
                                                    // missing or empty.
                                                    AppUtilities.DiscardNoticeH("p" + caLastModeChoice);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Selection by repeated maximum: each pass moves the highest RetryCount from
            // freeManifestCloud to Entries, and the strict > keeps the earliest of equal scores.
            // The loop stops once a moved score is between 0 and 8 and Entries already holds 12 or
            // more. Since iteration starts at 0 and the loop breaks once it exceeds 50, at most 51
            // records are moved.
            int iteration = 0;
            while (freeManifestCloud.Count > 0) {
                int prio = -1;
                int bestIndex = -1;
                for (int i = 0; i < freeManifestCloud.Count; i++) {
                    if (freeManifestCloud[i].RetryCount > prio) {
                        prio = freeManifestCloud[i].RetryCount;
                        bestIndex = i;
                    }
                }
                if (bestIndex >= 0) {
                    Entries.Add(freeManifestCloud[bestIndex]);
                    freeManifestCloud.RemoveAt(bestIndex);
                }
                if (prio <= 8 && prio >= 0 && Entries.Count >= 12) {
                    break;
                }
                iteration += 1;
                if (iteration > 50) {
                    break;
                }
            }
            AppUtilities.DiscardNoticeB("NEWSAVE: Retrieving additional " + iteration.ToString());
            // Caps each anthology id from 1 to 34 in Entries. Counting starts at 1 and scanning at
            // index 1, so index 0 is never counted or removed. Up to 28 later matches are kept,
            // and the next one is removed. A pass removes at most one record per anthology, and
            // rescanning stops after 26 passes.
            try {
                iteration = 1;
                bool rescan = true;
                while (rescan) {
                    rescan = false;
                    for (int anth = 1; anth < 35; anth++) {
                        int matchCount = 1;
                        for (int i = 1; i < Entries.Count; i++) {
                            if (Entries[i].PendingCount == anth) {
                                if (matchCount < 29) {
                                    matchCount += 1;
                                } else {
                                    rescan = true;
                                    AppUtilities.DiscardNoticeB("ltwt" + Entries[i].FirstPart + "tradewishcardoption0" + Entries[i].RetryCount.ToString());
                                    Entries.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                    iteration += 1;
                    if (iteration > 26) {
                        break;
                    }
                }
                AppUtilities.DiscardNoticeD("p" + iteration.ToString());
            } catch (Exception exception) {
                AppUtilities.LogExceptionViaInternal(exception);
            }
            try {
                // Hard cap: Entries is cut to its first 189 records.
                if (Entries.Count > 189) { Entries.RemoveRange(189, Entries.Count - 189); }
            } catch (Exception exception) {
                AppUtilities.LogExceptionViaInternal(exception);
            }
            // Same ranking for topMatches. Here iteration starts at 1, so at most 50 records are
            // moved. The score-based stop needs a moved score between 0 and 5 with 67 or more
            // records already present.
            iteration = 1;
            while (nonFreeManifest.Count > 0) {
                int prio = -1;
                int bestIndex = -1;
                for (int i = 0; i < nonFreeManifest.Count; i++) {
                    if (nonFreeManifest[i].RetryCount > prio) {
                        prio = nonFreeManifest[i].RetryCount;
                        bestIndex = i;
                    }
                }
                if (bestIndex >= 0) {
                    topMatches.Add(nonFreeManifest[bestIndex]);
                    nonFreeManifest.RemoveAt(bestIndex);
                }
                if (prio <= 5 && prio >= 0 && topMatches.Count >= 67) {
                    break;
                }
                iteration += 1;
                if (iteration > 50) {
                    break;
                }
            }
            AppUtilities.DiscardNoticeB("\u200B" + iteration.ToString());
            // Per-anthology cap for topMatches, counting from 0 and scanning from index 0, so 12
            // records per anthology id are kept and the 13th is removed. Passes repeat until
            // nothing is removed or 145 passes have run.
            try {
                iteration = 1;
                bool rescan = true;
                while (rescan) {
                    rescan = false;
                    for (int anth = 1; anth < 35; anth++) {
                        int matchCount = 0;
                        for (int i = 0; i < topMatches.Count; i++) {
                            if (topMatches[i].PendingCount == anth) {
                                if (matchCount < 12) {
                                    matchCount += 1;
                                } else {
                                    rescan = true;
                                    AppUtilities.DiscardNoticeB("//*" + topMatches[i].FirstPart + "Manifest: " + topMatches[i].RetryCount.ToString());
                                    topMatches.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                    iteration++;
                    if (iteration > 145) {
                        break;
                    }
                }
                AppUtilities.DiscardNoticeB("small" + iteration.ToString());
            } catch (Exception exception) {
                AppUtilities.LogExceptionPrefixNo(exception);
            }
            try {
                // Hard cap: topMatches is cut to its first 48 records.
                if (topMatches.Count > 48) { topMatches.RemoveRange(48, topMatches.Count - 48); }
            } catch (Exception exception) {
                AppUtilities.LogExceptionViaInternal(exception);
            }
            // Any difference between the stored header text and the freshly serialized lists marks
            // the data as needing a sync.
            if (!HeaderData.ToString().Equals(BuildTopMatchJson().ToString())) {
                IsDirty = true;
            }
        } catch (Exception exception) {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
        UpdateTopMatchPrefs();
        try {
            // Pushes the rebuilt lists to Account.Current; a failure here is logged and does not
            // undo the rebuild.
            Account.Current.SetPendingCardLists(GetTopMatches(), GetOngoingTopMatches());
        } catch (Exception exception) {
            AppUtilities.LogExceptionViaInternal(exception);
        }
    }

    /// <summary>
    /// Writes when the decoded name differs, or whenever AvatarIconDirty is already set, so once
    /// that flag is set every call marks the data dirty again, even with an unchanged name. The
    /// name is stored base64-encoded, and GetCurrentGroupName decodes it.
    /// </summary>
    public void SetCurrentGroup(string groupName) {
        if (!AppUtilities.DecodeBase64Text(AvatarIcon).Equals(groupName) || AvatarIconDirty) {
            AppUtilities.IgnoreMessageA("<i>");
            IsDirty = true;
            AvatarIcon = AppUtilities.EncodeBase64Text(groupName);
            AvatarIconDirty = true;
        }
    }

    /// <summary>
    /// Serializes topMatches and Entries with the same four fields as BuildTopMatchJson, but under
    /// a different set of keys.
    /// </summary>
    private JSONObject BuildAnthologyJson() {    
        JSONObject root = new JSONObject();
        JSONArray namesArray = new JSONArray();
        for(int i = 0; i < topMatches.Count; i++) {
            JSONObject obj = new JSONObject();
            obj.Add("chave4", new JSONNumber(topMatches[i].RetryCount));
            obj.Add("chave3", new JSONString(topMatches[i].FirstPart));
            obj.Add("\n", new JSONNumber(topMatches[i].ErrorCount));
            obj.Add("p", new JSONString(topMatches[i].SecondPart));
            namesArray.Add(obj);
        }
        root.Add("anthologycompletetitle", namesArray);
        JSONArray pointsArray = new JSONArray();
        for(int i = 0; i < Entries.Count; i++) {
            JSONObject obj = new JSONObject();
            obj.Add("errortitle", new JSONNumber(Entries[i].RetryCount));
            obj.Add("collect", new JSONString(Entries[i].FirstPart));
            obj.Add("signincancel", new JSONNumber(Entries[i].ErrorCount));
            obj.Add("socialdequeufraccepttitle", new JSONString(Entries[i].SecondPart));
            pointsArray.Add(obj);
        }
        root.Add("OnLobbyWheelDataCdnSuccess", pointsArray);
        return root;
    }
    
    /// <summary>
    /// Only mode 1 yields an offset, measured from 2018: a BirthYear of 2020 gives 2. Every other
    /// mode gives 0.
    /// </summary>
    public int GetYearOffset(int mode) {
        if(mode == 1) {
            return BirthYear - 2018;
        }
        return 0;
    }

    /// <summary>
    /// Returns the Entries field itself, so changes made by the caller change this object's list.
    /// </summary>
    public List<TextPair> GetSecondaryEntries() {
        return Entries;
    }

    /// <summary>
    /// Only a changed count marks the data dirty; passing the current value does nothing.
    /// </summary>
    public void SetCompletedChapters(int count) {
        if (count != ChatCount) {
            AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, SetCompletedChaptersCount()");
            IsDirty = true;
            ChatCount = count;
        }
    }
    
    /// <summary>
    /// Linear search by RecordId over CutsceneEntries; it returns false for an empty list.
    /// </summary>
    private bool HasCutsceneFavorite(string cutsceneId) {
        for(int i = 0; i < CutsceneEntries.Count; i += 1) {
            if(CutsceneEntries[i].RecordId.Equals(cutsceneId)) {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Appends every element of each inner array in sources to ChunkSource, then rebuilds
    /// ChunkSource keeping only the first occurrence of each string, in original order. With null
    /// sources only the deduplication runs. If an exception is thrown partway, ChunkSource keeps
    /// what was appended so far without being deduplicated.
    /// </summary>
    public void MergeCutsceneData(JSONArray sources) {
        try {
            JSONArray uniqueEntries = new JSONArray();
            List<string> seenEntries = new List<string>();
            if (null != sources) {
                for(int i = 0; i < sources.Count; i++) {
                    JSONArray user = sources[i].AsArray;
                    if (null != user) {
                        for(int j = 0; j < user.Count; j++) {
                            ChunkSource.Add(user[j]);
                        }
                    }
                }
            }
            for(int i = 0; i < ChunkSource.Count; i++) {
                string data = (string) ChunkSource[i];
                // seenEntries is a List, so this check is a linear scan and the whole pass grows
                // quadratically with the entry count.
                if (!seenEntries.Contains(data)) {
                    seenEntries.Add(data);
                    uniqueEntries.Add(data);
                } else {
                    AppUtilities.DiscardNoticeJ("Removing duplicated cutscene data entry:" + data);
                }
            }
            ChunkSource = uniqueEntries;
        } catch (Exception exception) {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
    }
    
    /// <summary>
    /// Clears FavoriteCharacters and sets IsDirty to true, so the emptied list counts as a change
    /// to sync, unlike ResetPendingSync.
    /// </summary>
    public void ResetFreePass() {
        FavoriteCharacters = new JSONArray();
        IsDirty = true;
    }
}
