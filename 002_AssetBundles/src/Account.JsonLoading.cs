/*
 * Rebuilds an Account's in-memory state from a saved JSON object and answers two lookups against
 * that state. LoadFromJson reads a few local settings from PlayerPrefs first, then fills each
 * field from its own key, falling back to a default when the key is absent. Alert lists, per-slot
 * story saves and anthology records are rebuilt from arrays. On a full load, avatar data stored in
 * slot 0 story saves is moved onto the matching anthology records. GetMatchingIds compares the
 * PurchaseLog and TradeGiftCodes arrays, both filled by LoadFromJson, with a lobby's id lists.
 * GetSnapshot needs ActiveSlot, which is also set by that load.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;

public partial class Account
{
    /// <summary>
    /// Returns the lobby wish codes found in TradeGiftCodes, followed by the lobby primary ids
    /// found in PurchaseLog. It returns them only when both groups have at least one match;
    /// otherwise it returns an empty list. A null lobby also gives an empty list.
    /// </summary>
    public List<int> GetMatchingIds(LobbyData lobby)
    {
        List<int> result = new List<int>();

        if (lobby == null)
        {
            return result;
        }

        // Every matching pair adds one entry, so a code held twice in TradeGiftCodes and once in
        // the wish list is added twice. For example, codes [5,5] and wishes [5] give [5,5].
        List<int> matchedGiftCodes = new List<int>();
        List<int> wishCodes = lobby.GetWishCodeNumbers();
        for (int i = 0; i < TradeGiftCodes.Count; i++)
        {
            for (int j = 0; j < wishCodes.Count; j++)
            {
                // TradeGiftCodes holds JSON nodes, so each one is read as an int before it is
                // compared with the plain int wish codes.
                if (TradeGiftCodes[i].AsInt == wishCodes[j])
                {
                    matchedGiftCodes.Add(wishCodes[j]);
                }
            }
        }

        List<int> matchedPurchases = new List<int>();
        List<int> primaryIds = lobby.GetPrimaryIds();
        // PurchaseLog is matched against the lobby's primary ids in the same way as the gift
        // codes, with the same repeat behaviour.
        for (int i = 0; i < PurchaseLog.Count; i++)
        {
            for (int j = 0; j < primaryIds.Count; j++)
            {
                if (PurchaseLog[i].AsInt == primaryIds[j])
                {
                    matchedPurchases.Add(primaryIds[j]);
                }
            }
        }

        // Both groups must match: one gift-code hit with no purchase hit returns nothing, not a
        // partial list.
        if (matchedGiftCodes.Count > 0 && matchedPurchases.Count > 0)
        {
            // GetRange(0, Count) takes the whole list, so the result is all gift-code matches,
            // then all purchase matches, in the order they were found.
            result.AddRange(matchedGiftCodes.GetRange(0, matchedGiftCodes.Count));
            result.AddRange(matchedPurchases.GetRange(0, matchedPurchases.Count));
            return result;
        }
        else
        {
            return result;
        }
    }

    /// <summary>
    /// Rebuilds all account state from json and does nothing when json is null. Most fields are
    /// reset to a default and then overwritten only if their key is present, so a missing key gives
    /// the default, not the previous value. The exceptions are PurchaseLog and TradeGiftCodes,
    /// which keep their old value. lightLoad is passed to each SaveStateSync and turns off the
    /// anthology migration and its logging. checkDeviceId only triggers a comparison with the
    /// device id.
    /// </summary>
    void LoadFromJson(JSONObject json, bool checkDeviceId, bool lightLoad)
    {
        if (null != json)
        {
            // These four values come from PlayerPrefs, not from json, and are kept only when their
            // key exists locally.
            if (PlayerPrefs.HasKey("svol"))
            {
                PlaybackSpeed = PlayerPrefs.GetFloat("svol");
            }
            if (PlayerPrefs.HasKey("sfxvol"))
            {
                ScrollOffset = PlayerPrefs.GetFloat("sfxvol");
            }
            if (PlayerPrefs.HasKey("lsc"))
            {
                LastSaveCounter = PlayerPrefs.GetInt("lsc");
            }
            if (PlayerPrefs.HasKey("inu"))
            {
                IntroNumber = PlayerPrefs.GetInt("inu");
            }

            // A missing "did" becomes an empty string, so later code never sees a null DeviceId.
            DeviceId = json["did"];
            if (DeviceId == null)
            {
                DeviceId = "";
            }
            if (checkDeviceId)
            {
                // The result of this Equals call is not stored or checked, so loading carries on
                // whether or not the ids match.
                DeviceId.Equals(AppUtilities.DeviceIdOrGeneratedA());
            }

            AvatarUrl = "";
            if (json["luwid"] != null)
            {
                AvatarUrl = json["luwid"];
            }

            Notifications = 1;
            if (json["not"] != null)
            {
                Notifications = json["not"].AsInt;
            }

            // When "soci" is absent, LoadVersion defaults to 1, not 0.
            LoadVersion = 1;
            if (json["soci"] != null)
            {
                LoadVersion = json["soci"].AsInt;
            }
            ChapterIndex = 0;
            if (json["sim"] != null)
            {
                ChapterIndex = json["sim"].AsInt;
            }

            // The stored ints are cast straight to the enum types, so a number outside the defined
            // members still becomes an enum value.
            CurrentTheme = ThemeVariant.dark;
            if (json["ltt"] != null)
            {
                CurrentTheme = (ThemeVariant)json["ltt"].AsInt;
            }
            CurrentMode = ChapterTheme.vacation;
            if (json["ltwt"] != null)
            {
                CurrentMode = (ChapterTheme)json["ltwt"].AsInt;
            }

            // The mode just loaded is written back to PlayerPrefs and saved at once, so the local
            // copy follows the JSON, including the default when "ltwt" was absent.
            PlayerPrefs.SetInt("ltwt" , (int)CurrentMode);
            PlayerPrefs.Save();

            FirstDayStreak = 0;
            if (json["fdst"] != null)
            {
                FirstDayStreak = json["fdst"].AsInt;
            }

            LoyaltyPoints = 0;
            if (json["sac"] != null)
            {
                LoyaltyPoints = json["sac"].AsInt;
            }

            FlagsPrimary = 0;
            if (json["tbits"] != null)
            {
                FlagsPrimary = json["tbits"].AsInt;
            }

            BonusPoints = 0;
            if (json["tbits2"] != null)
            {
                BonusPoints = json["tbits2"].AsInt;
            }

            // SetCurrentUser is always called: with the stored variant when "gmmd" exists, and
            // with BuildVariant.full when it does not.
            if (json["gmmd"] != null)
            {
                SetCurrentUser((BuildVariant)json["gmmd"].AsInt);
            }
            else
            {
                SetCurrentUser(BuildVariant.full);
            }

            CoinCount = 0;
            if (json["hqb"] != null)
            {
                CoinCount = json["hqb"].AsInt;
            }
            InAppCount = 0;
            if (json["iac"] != null)
            {
                InAppCount = json["iac"].AsInt;
            }
            ChapterScore = 0;
            if (json["chs"] != null)
            {
                ChapterScore = json["chs"].AsInt;
            }
            ChapterCount = 0;
            if (json["chc"] != null)
            {
                ChapterCount = json["chc"].AsInt;
            }

            // The list is cleared before it is refilled, so loading twice replaces the anthology
            // records instead of adding to them. Each record reads itself from its own array
            // element.
            AnthologyStates.Clear();
            if (json["ans"] != null)
            {
                JSONArray anthologyArray = json["ans"].AsArray;
                if (null != anthologyArray)
                {
                    for (int i = 0; i < anthologyArray.Count; i++)
                    {
                        SaveSlotData anthology = new SaveSlotData();
                        anthology.LoadFromJson(anthologyArray[i].AsObject);
                        AnthologyStates.Add(anthology);
                    }
                }
            }

            // "uid" and "psk" fall back to empty strings in the same way as DeviceId.
            Email = json["uid"];
            if (Email == null)
            {
                Email = "";
            }

            CurrentLocale = json["psk"];
            if (CurrentLocale == null)
            {
                CurrentLocale = "";
            }

            // All four alert lists are rebuilt inside one try. An exception is logged and loading
            // goes on, so the lists keep whatever entries were added before the failure.
            try
            {
                PendingAlerts = new List<TextPair>();
                ReadAlerts = new List<TextPair>();
                
                // "tmd" holds two arrays: "tm" fills PendingAlerts and "tmo" fills ReadAlerts. If
                // either array is missing, an empty JSONArray is used, so its loop runs zero
                // times.
                if (json["tmd"] != null)
                {
                    JSONObject alertData = json["tmd"].AsObject;
                    JSONArray pendingArray = new JSONArray();
                    if (alertData["tm"] != null)
                    {
                        pendingArray = alertData["tm"].AsArray;
                    }

                    for (int i = 0; i < pendingArray.Count; i++)
                    {
                        JSONObject entry = pendingArray[i].AsObject;

                        TextPair pending = new TextPair();

                        // Each alert entry maps "per" to RetryCount, "nam" to FirstPart and "spr"
                        // to SecondPart. "lck" sets ErrorCount only when present; otherwise the
                        // value set by the TextPair constructor stays.
                        pending.RetryCount = entry["per"].AsInt;

                        pending.FirstPart = entry["nam"];

                        pending.SecondPart = entry["spr"];

                        if (entry["lck"] != null)
                        {
                            pending.ErrorCount = entry["lck"].AsInt;
                        }

                        PendingAlerts.Add(pending);
                    }

                    JSONArray readArray = new JSONArray();
                    if (alertData["tmo"] != null)
                    {
                        readArray = alertData["tmo"].AsArray;
                    }
                    
                    // ReadAlerts entries use the same field mapping as the pending entries above.
                    for (int i = 0; i < readArray.Count; i++)
                    {
                        JSONObject entry = readArray[i].AsObject;

                        TextPair read = new TextPair();

                        read.RetryCount = entry["per"].AsInt;

                        read.FirstPart = entry["nam"];

                        read.SecondPart = entry["spr"];

                        if (entry["lck"] != null)
                        {
                            read.ErrorCount = entry["lck"].AsInt;
                        }
                        
                        ReadAlerts.Add(read);
                    }
                }

                DismissedAlerts = new List<TextPair>();
                ExpiredAlerts = new List<TextPair>();

                // "tmdp" is laid out like "tmd": "tmp" fills DismissedAlerts and "tmop" fills
                // ExpiredAlerts, with the same per-entry mapping.
                if (json["tmdp"] != null)
                {
                    JSONObject dismissedData = json["tmdp"].AsObject;
                    JSONArray dismissedArray = new JSONArray();
                    if (dismissedData["tmp"] != null)
                    {
                        dismissedArray = dismissedData["tmp"].AsArray;
                    }

                    for (int i = 0; i < dismissedArray.Count; i++)
                    {
                        JSONObject entry = dismissedArray[i].AsObject;

                        TextPair dismissed = new TextPair();

                        dismissed.RetryCount = entry["per"].AsInt;

                        dismissed.FirstPart = entry["nam"];

                        dismissed.SecondPart = entry["spr"];

                        if (entry["lck"] != null)
                        {
                            dismissed.ErrorCount = entry["lck"].AsInt;
                        }

                        DismissedAlerts.Add(dismissed);
                    }

                    JSONArray expiredArray = new JSONArray();
                    if (dismissedData["tmop"] != null)
                    {
                        expiredArray = dismissedData["tmop"].AsArray;
                    }
                    
                    for (int i = 0; i < expiredArray.Count; i++)
                    {
                        JSONObject entry = expiredArray[i].AsObject;

                        TextPair expired = new TextPair();

                        expired.RetryCount = entry["per"].AsInt;

                        expired.FirstPart = entry["nam"];

                        expired.SecondPart = entry["spr"];

                        if (entry["lck"] != null)
                        {
                            expired.ErrorCount = entry["lck"].AsInt;
                        }
                        
                        ExpiredAlerts.Add(expired);
                    }
                }
            }
            catch (System.Exception e)
            {
                AppUtilities.LogExceptionWithPrefix(e);
            }

            // A missing or zero-length "oid" is replaced by GetCachedIdentifier, so an empty token
            // in the JSON does not overwrite the cached one.
            authToken = json["oid"];
            if (authToken == null || authToken.Length == 0)
            {
                authToken = GetCachedIdentifier();
            }

            // -1 is the "no slot" default for all three active indices. GetSnapshot treats a
            // negative ActiveSlot as nothing selected.
            ActiveSlot = -1;
            if (json["acts"] != null)
            {
                ActiveSlot = json["acts"].AsInt;
            }

            ActiveAnthologySlot = -1;
            if (json["actant"] != null)
            {
                ActiveAnthologySlot = json["actant"].AsInt;
            }

            ActiveShareSlot = -1;
            if (json["actsh"] != null)
            {
                ActiveShareSlot = json["actsh"].AsInt;
            }

            // Each id list is cleared first and then filled from its array in stored order; a
            // missing key leaves the list empty.
            ActiveShareList.Clear();
            if (json["actshl"] != null)
            {
                JSONArray shareArray = json["actshl"].AsArray;
                for (int i = 0; i < shareArray.Count; i++)
                {
                    ActiveShareList.Add(shareArray[i].AsInt);
                }
            }

            ActiveShareListV2.Clear();
            if (json["actshlv2"] != null)
            {
                JSONArray shareArrayV2 = json["actshlv2"].AsArray;
                for (int i = 0; i < shareArrayV2.Count; i++)
                {
                    ActiveShareListV2.Add(shareArrayV2[i].AsInt);
                }
            }
            
            PendingIds.Clear();
            if (json["sraogv2"] != null)
            {
                JSONArray pendingIdArray = json["sraogv2"].AsArray;
                for (int i = 0; i < pendingIdArray.Count; i++)
                {
                    PendingIds.Add(pendingIdArray[i].AsInt);
                }
            }
            
            FavoriteIds.Clear();
            if (json["fah"] != null)
            {
                JSONArray favoriteArray = json["fah"].AsArray;
                for (int i = 0; i < favoriteArray.Count; i++)
                {
                    FavoriteIds.Add(favoriteArray[i].AsInt);
                }
            }

            // FlaggedEntries and Messages take the JSON nodes as stored, unlike the id lists,
            // which convert every element with AsInt.
            FlaggedEntries.Clear();
            if (json["flehv2"] != null)
            {
                JSONArray flaggedArray = json["flehv2"].AsArray;
                for (int i = 0; i < flaggedArray.Count; i++)
                {
                    FlaggedEntries.Add(flaggedArray[i]);
                }
            }
            
            FavoriteShareIds.Clear();
            if (json["fsharv2"] != null)
            {
                JSONArray favoriteShareArray = json["fsharv2"].AsArray;
                for (int i = 0; i < favoriteShareArray.Count; i++)
                {
                    FavoriteShareIds.Add(favoriteShareArray[i].AsInt);
                }
            }

            Messages.Clear();
            if (json["usyncs"] != null)
            {
                JSONArray messageArray = json["usyncs"].AsArray;
                for (int i = 0; i < messageArray.Count; i++)
                {
                    Messages.Add(messageArray[i]);
                }
            }

            Nickname = "";
            if (json["usynach"] != null)
            {
                Nickname = json["usynach"];
            }

            Region = "";
            if (json["usynachtk"] != null)
            {
                Region = json["usynachtk"];
            }

            Country = "";
            if (json["lksuid"] != null)
            {
                Country = json["lksuid"];
            }

            ReplacementUserId = "";
            if (json["repsuid"] != null)
            {
                ReplacementUserId = json["repsuid"];
            }

            // PurchaseLog and TradeGiftCodes are replaced only when their key exists; otherwise
            // they keep their previous arrays. GetMatchingIds reads these arrays.
            if (json["wshcds"] != null)
            {
                PurchaseLog = json["wshcds"].AsArray;
            }

            if (json["tdgcds"] != null)
            {
                TradeGiftCodes = json["tdgcds"].AsArray;
            }

            // Each save slot is cleared and rebuilt from its own array. Slot 0 reads "sto" and any
            // other slot reads "sto" plus its number, so slot 2 reads "sto2". The anthology
            // migration below runs only for slot 0 on a full load.
            for (int slot = 0; slot < slotRecords.Length; slot++)
            {
                slotRecords[slot].Clear();

                JSONArray storyArray = null;
                if (slot == 0)
                {
                    storyArray = json["sto"].AsArray;
                }
                else if (json["sto" + slot.ToString()] != null)
                {
                    storyArray = json["sto" + slot.ToString()].AsArray;
                }
                // foundDuplicate is reset for each slot, so only slots that actually contained a
                // repeated index trigger the resync below.
                bool foundDuplicate = false;
                if (null != storyArray)
                {
                    int totalOffloaded = 0;
                    int totalPersistentFound = 0;
                    for (int i = 0; i < storyArray.Count; i++)
                    {
                        SaveStateSync storySave = new SaveStateSync(storyArray[i].AsObject, lightLoad);
                        // A story whose index already has a save in this slot is skipped and
                        // flagged. The slot was cleared above, so this catches repeats within the
                        // same array.
                        if (GetStorySave(storySave.State.Index, slot) == null)
                        {
                            if (!lightLoad && slot == 0)
                            {
                                // On the new save layout, a story's Extra labels and ids belong on
                                // its anthology record. totalPersistentFound counts the labels
                                // seen so the end of the slot can check they were all moved.
                                if (storySave.Extra.Labels.Count > 0)
                                {
                                    totalPersistentFound += storySave.Extra.Labels.Count;
                                    SaveSlotData anthologySave = null;
                                    // The first choice is the anthology whose SecondaryIndex
                                    // equals this story's index.
                                    for (int k = 0; k < AnthologyStates.Count; k++)
                                    {
                                        if (AnthologyStates[k].SecondaryIndex == storySave.State.Index)
                                        {
                                            anthologySave = AnthologyStates[k];
                                            break;
                                        }
                                    }

                                    if (anthologySave == null)
                                    {
                                        try
                                        {
                                            // Fallback lookup: the table position whose value
                                            // equals the story index is taken as the anthology
                                            // index. For example, if entry 4 holds story 17, story
                                            // 17 maps to anthology 4. That anthology is then
                                            // looked up by AssetIndex.
                                            int[] lookup = LookupTableCache.Instance.GetLookupTable23();
                                            if (lookup != null)
                                            {
                                                int anthologyIndex = -1;
                                                for (int index = 0; index < lookup.Length; index++)
                                                {
                                                    if (lookup[index] == storySave.State.Index)
                                                    {
                                                        anthologyIndex = index;
                                                        for (int m = 0; m < AnthologyStates.Count; m++)
                                                        {
                                                            if (AnthologyStates[m].AssetIndex == index)
                                                            {
                                                                anthologySave = AnthologyStates[m];
                                                                // newSaveSystemErrorCode1 records how the label
                                                                // migration ended: 0 when the record was found
                                                                // through the table, 1 when a new one had to be
                                                                // created, 2 when the table was null, 3 when no
                                                                // record could be found.
                                                                SceneLobbyManager2.newSaveSystemErrorCode1 = 0;
                                                                break;
                                                            }
                                                        }
                                                        break;
                                                    }
                                                }
                                                // A record is created only if the story index was
                                                // found in the table. If it is in no table entry,
                                                // anthologyIndex stays -1 and no record is made.
                                                if (anthologySave == null && anthologyIndex >= 0)
                                                {
                                                    AppUtilities.DiscardNoticeB("NEWSAVE: Warning: Missing anthology save data, yet story save data (" + storySave.State.Index + ") + is present, creating anthology save for anthology " + anthologyIndex);
                                                    SceneLobbyManager2.newSaveSystemErrorCode1 = 1;
                                                    anthologySave = GetOrAddStory(anthologyIndex);
                                                }
                                            }
                                            else
                                            {
                                                AppUtilities.DiscardNoticeJ("NEWSAVE: Error: firstAnthologyStoryIndexCache.Instance.GetData() returned null. Retrieving persistent save data is impossible.");
                                                SceneLobbyManager2.newSaveSystemErrorCode1 = 2;
                                            }
                                        }
                                        catch (System.Exception e)
                                        {
                                            AppUtilities.LogExceptionWithPrefix(e);
                                        }
                                    }

                                    if (anthologySave != null)
                                    {
                                        // The labels and ids are copied into new lists, so later
                                        // changes to the anthology record do not touch the story
                                        // save's lists. Only label counts are added to
                                        // totalOffloaded.
                                        anthologySave.AvatarComponents = new List<string>(storySave.Extra.Labels);
                                        anthologySave.AvatarPackIds = new List<int>(storySave.Extra.Ids);
                                        totalOffloaded += anthologySave.AvatarComponents.Count;
                                    }
                                    else
                                    {
                                        AppUtilities.DiscardNoticeJ("NEWSAVE: Error: tempAnthologySave is null for story index " + storySave.State.Index + ". Retrieving persistent save data is impossible.");
                                        SceneLobbyManager2.newSaveSystemErrorCode1 = 3;
                                    }
                                }
                                
                                // This second pass moves accessory data from the story's Data
                                // section. It uses the same anthology search as the label pass but
                                // records its outcome in newSaveSystemErrorCode2.
                                if (storySave.Data.AccessoryComponents.Count > 0)
                                {
                                    try
                                    {
                                        SaveSlotData anthologySave = null;
                                        for (int k = 0; k < AnthologyStates.Count; k++)
                                        {
                                            if (AnthologyStates[k].SecondaryIndex == storySave.State.Index)
                                            {
                                                anthologySave = AnthologyStates[k];
                                                break;
                                            }
                                        }

                                        if (anthologySave == null)
                                        {
                                            try
                                            {
                                                int[] lookup = LookupTableCache.Instance.GetLookupTable23();
                                                if (lookup != null)
                                                {
                                                    int anthologyIndex = -1;
                                                    for (int index = 0; index < lookup.Length; index++)
                                                    {
                                                        if (lookup[index] == storySave.State.Index)
                                                        {
                                                            anthologyIndex = index;
                                                            for(int m=0;m<AnthologyStates.Count;m++)
                                                            {
                                                                if(AnthologyStates[m].AssetIndex==index)
                                                                {
                                                                    anthologySave=AnthologyStates[m];
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                    if (anthologySave == null && anthologyIndex >= 0)
                                                    {
                                                        AppUtilities.DiscardNoticeB("NEWSAVE: Warning: Missing anthology save data, yet story save data (" + storySave.State.Index + ") + is present, creating anthology save for anthology " + anthologyIndex);
                                                        SceneLobbyManager2.newSaveSystemErrorCode2 = 1;
                                                        anthologySave = GetOrAddStory(anthologyIndex);
                                                    }
                                                }
                                                else
                                                {
                                                    AppUtilities.DiscardNoticeJ("NEWSAVE: Error: firstAnthologyStoryIndexCache.Instance.GetData() returned null. Retrieving persistent save data is impossible.");
                                                    SceneLobbyManager2.newSaveSystemErrorCode2 = 2;
                                                }
                                            }
                                            catch (System.Exception e)
                                            {
                                                AppUtilities.LogExceptionWithPrefix(e);
                                            }
                                        }

                                        if (anthologySave != null)
                                        {
                                            // Replace only when the anthology has no components,
                                            // or the story has more than six above the anthology
                                            // count. For example, 3 against 10 replaces, since 3 +
                                            // 6 = 9 < 10, while 3 against 9 keeps the anthology's
                                            // own list.
                                            if (anthologySave.AvatarComponents.Count == 0 && storySave.Data.AccessoryComponents.Count > 0
                                                || anthologySave.AvatarComponents.Count + 6 < storySave.Data.AccessoryComponents.Count)
                                            {
                                                AppUtilities.DiscardNoticeB("NEWSAVE: Retrieving additional " + storySave.Data.AccessoryComponents.Count + " components from body " + storySave.State.Index + ", as anthology " + anthologySave.AssetIndex + " has only " + anthologySave.AvatarComponents.Count);
                                                anthologySave.AvatarComponents = new List<string>(storySave.Data.AccessoryComponents);
                                                anthologySave.AvatarPackIds = new List<int>(storySave.Data.AppKeys);
                                                totalOffloaded += anthologySave.AvatarComponents.Count;
                                                
                                                    // After a replacement, the story's progress is
                                                    // applied through the shared Instance and errorCode2
                                                    // is set to 3, which marks that this recovery path
                                                    // ran.
                                                    Instance.ApplyStoryProgress(storySave, 0);
                                                    SceneLobbyManager2.newSaveSystemErrorCode2=3;
                                            }
                                        }
                                    }
                                    catch(System.Exception e)
                                    {
                                        AppUtilities.LogExceptionWithPrefix(e);
                                    }
                                }
                            }

                            // Stories are added to the slot whether or not any migration happened,
                            // so on a light load the slot is filled without touching anthology
                            // records.
                            slotRecords[slot].Add(storySave);
                        }
                        else
                        {
                            AppUtilities.DiscardNoticeB("Skiped loading duplicate story save with index " + storySave.State.Index + " and save slot " + storySave.SlotId);
                            foundDuplicate = true;
                        }
                    }

                    // After a full load, a slot where nothing was moved is logged as the old
                    // layout. If fewer components were moved than labels were found, an error is
                    // also logged. The label pass moves exactly its label count, so only a missing
                    // anthology record leaves the totals apart.
                    if (!lightLoad)
                    {
                        if (totalOffloaded == 0)
                        {
                            AppUtilities.DiscardNoticeB("NEWSAVE: Using old save system.");
                        }
                        else
                        {
                            AppUtilities.DiscardNoticeB("NEWSAVE: Using new save system.");
                            AppUtilities.DiscardNoticeB("NEWSAVE: Account.FromJSONObject(), persistent stories offloaded total components s->a:" + totalOffloaded);
                        }
                        if (totalPersistentFound > totalOffloaded)
                        {
                            AppUtilities.DiscardNoticeJ("NEWSAVE: Error: totalPersistentFound (" + totalPersistentFound + ") > totalOffloadedCounter (" + totalOffloaded + ")");
                        }
                    }
                }

                // Any duplicate in this slot sends a diagnostic analytics event and calls
                // UnlockAllStories, which the log text says makes every story sync with the
                // server.
                if (foundDuplicate)
                {
                    FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.bugRep.ToString(), DiagnosticEvent.handBfix.ToString(), AnalyticsEvent.bugDupStr.ToString(), false, false);
                    AppUtilities.DiscardNoticeB("All stories will be synced with server due to duplicate save system error.");
                    UnlockAllStories();
                }
            }

            // The three timestamps are stored as tick counts in a double and cast to long to build
            // the DateTime. A missing key gives the current local time instead of a fixed default.
            if (json["instd"] != null)
            {
                CreatedAt = new System.DateTime((long)json["instd"].AsDouble);
            }
            else
            {
                CreatedAt = System.DateTime.Now;
            }
            if (json["ratd"] != null)
            {
                LastSavedAt = new System.DateTime((long)json["ratd"].AsDouble);
            }
            else
            {
                LastSavedAt = System.DateTime.Now;
            }
            if (json["spppd"] != null)
            {
                LastLoginAt = new System.DateTime((long)json["spppd"].AsDouble);
            }
            else
            {
                LastLoginAt = System.DateTime.Now;
            }
        }
    }

    /// <summary>
    /// Returns null and logs a notice when no slot is active. Otherwise it passes ActiveSlot first
    /// and the caller's slot, default -1, second to GetOrCreateStoryEntry.
    /// </summary>
    public SaveStateSync GetSnapshot(int slot = -1)
    {
        if (ActiveSlot < 0)
        {
            AppUtilities.DiscardNoticeJ("snap");
            return null;
        }
        return GetOrCreateStoryEntry(ActiveSlot, slot);
    }
}
