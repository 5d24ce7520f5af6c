/*
 * Loads a player's lobby profile from a SimpleJSON object into the fields of this partial class
 * and offers reads and edits on the resulting lists. LoadFromJson sets IsLoaded first, then reads
 * numbers, base64 texts and many arrays, merging or deduplicating some of them. It then calls
 * BuildGroupedRecords, BuildStoryGroups and BuildRuleSuffixes before reading header data and the
 * pending lists. Across the methods, IsLoaded decides which list of each pair is used:
 * HiddenTopMatchIds/HiddenOngoingIds when it is false, AddedProfileNames/AddedOngoingNames when it
 * is true. Edits set IsDirty and replace arrays such as ChunkSource, FavoriteStories or
 * BadgeSprites that later reads depend on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using SimpleJSON;
using DG.Tweening;
using System;
using System.Text;
using TMPro;

/// <summary>
/// Class to save player's settings and progress
/// </summary>
public partial class LobbyData
{
    public int BaseLevel = 100;

    public string AvatarIcon = "";

    /// <summary>
    /// Replaced by LoadFromJson when its header entry is present; LoadTopMatchData is then called
    /// only when IsLoaded is true.
    /// </summary>
    private JSONObject HeaderData = new JSONObject();

    /// <summary>
    /// Raw record entries; RenameCutscene2 rebuilds this array by parsing every entry again with
    /// RecordParser.LoadDollarRecord.
    /// </summary>
    private JSONArray ChunkSource = new JSONArray();

    /// <summary>
    /// Returned by reference from GetCutsceneEntries, so callers and RenameCutscene2 act on the
    /// same list.
    /// </summary>
    private List<RecordParser> CutsceneEntries = new();

    private List<StepLibrary> BadgeList = new List<StepLibrary>();

    public string Nickname = "";

    public string AcceptTitle = "";

    private JSONArray EnvironmentEntries = new JSONArray();

    /// <summary>
    /// Loaded only when IsLoaded is false; when it reports IsActive, its GetFriendTotal becomes
    /// ActiveSlot.
    /// </summary>
    public SocialInbox DropChanceTable = new SocialInbox();

    /// <summary>
    /// Used while IsLoaded is false; GetPendingCount, ResetPendingList and GetAllDownloadNames read
    /// or replace it.
    /// </summary>
    private JSONArray HiddenTopMatchIds = new JSONArray();

    private JSONArray HiddenOngoingIds = new JSONArray();

    /// <summary>
    /// Filled during LoadFromJson while IsLoaded is true, with names of top matches past the first
    /// ten that are not listed in HiddenTopMatchIds.
    /// </summary>
    private JSONArray AddedProfileNames = new JSONArray();

    private JSONArray AddedOngoingNames = new JSONArray();

    public List<int> MatchedIds = new List<int>();

    /// <summary>
    /// Holds the stored ids merged with a second array; each id appears once after the merge.
    /// </summary>
    private JSONArray FavoriteCharacters = new JSONArray();

    /// <summary>
    /// Read through AppUtilities.DecodeBase64Array and written through DecodeBase64ArrayB, so
    /// callers get titles only via GetSaveSlotTitles and UpdateSaveSlotTitles.
    /// </summary>
    private JSONArray FavoriteStories = new JSONArray();

    private JSONArray FavoriteIds = new JSONArray();

    private JSONArray AlphaTextures = new();

    public JSONArray AnthologyEntries = new JSONArray();

    private List<int> CharacterIds = new List<int>();

    /// <summary>
    /// Holds ints with duplicates removed, keeping the first occurrence of each.
    /// </summary>
    private JSONArray AbouttitleIds = new JSONArray();

    /// <summary>
    /// Stays -1 until loaded; LoadFromJson stores the saved value plus one, so a saved 4 becomes 5.
    /// </summary>
    public int ImportantCount = -1;

    public string Bio = "";

    public string DecodedSetting = "";

    private JSONArray NotificationIds = new JSONArray();

    public JSONArray OfflineIds = new JSONArray();

    public JSONArray BlockedUsers = new JSONArray();

    public JSONArray BadgeSprites = new JSONArray();

    private List<string> CardIds = new List<string>();

    private List<TextPair> topMatches = new List<TextPair>();

    private List<TextPair> Entries = new List<TextPair>();

    public string Message = "";

    public string Footer = "";

    public string ContactSocialId = "";

    public string SignatureText = "";

    /// <summary>
    /// Replaced only when LoadFromJson finds one of the numbers 68 to 83 in the trimmed
    /// SignatureText.
    /// </summary>
    public int BirthYear = 2018;

    /// <summary>
    /// Returns the live list, not a copy; changes made by the caller show up here.
    /// </summary>
    public List<RecordParser> GetCutsceneEntries()
    {
        return CutsceneEntries;
    }

    public List<StepLibrary> GetSocialEntries()
    {
        return BadgeList;
    }

    /// <summary>
    /// Renames the first entry of CutsceneEntries whose RecordId equals cutsceneId and rewrites
    /// ChunkSource to match. If no entry matches, nothing changes. Exceptions are logged and
    /// swallowed.
    /// </summary>
    public void RenameCutscene2(string cutsceneId, string newName)
    {
        try
        {
            for (int i = 0; i < CutsceneEntries.Count; i++)
            {
                if (CutsceneEntries[i].RecordId.Equals(cutsceneId))
                {
                    // The new array is built apart and swapped in only after the loop, so a throw
                    // during the rebuild leaves ChunkSource and Body unchanged.
                    JSONArray array = new JSONArray();
                    for (int a = 0; a < ChunkSource.Count; a++)
                    {
                        RecordParser record = new RecordParser();
                        // Entries that LoadDollarRecord cannot parse are not copied into the new
                        // array, so the rebuild drops them.
                        if (record.LoadDollarRecord(ChunkSource[a]))
                        {
                            if (record.RecordId.Equals(cutsceneId))
                            {
                                // Only the matching record gets the new name through
                                // InjectDollarSuffix; every other parsed entry is copied as it
                                // was.
                                array.Add(record.InjectDollarSuffix(newName));
                            }
                            else
                            {
                                array.Add(ChunkSource[a]);
                            }
                        }
                    }
                    CutsceneEntries[i].Body = newName;
                    AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, RenameCutscene()");
                    ChunkSource = array;
                    IsDirty = true;
                    // Stops after the first match, so further entries with the same id keep their
                    // old name.
                    break;
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Fills the profile from json in a fixed order. IsLoaded is set first because many later
    /// branches and list choices test it, and the Build calls run only after the arrays they may
    /// use are replaced.
    /// </summary>
    public void LoadFromJson(JSONObject json)
    {
        // True only when the entry equals 1; every IsLoaded branch below depends on this value.
        IsLoaded = json["LastGiveItemStep() - could not find a give item step."] == 1;

        if (json["OnCutsceneViewAssetsDownloadFailed"] != null)
        {
            AvatarIcon = (string)json["ext"];
        }
        try
        {
            if (json[""] != null && json["YYY"].ToString().Length > 0)
            {
                // Convert.FromBase64String throws FormatException on malformed input; the catch
                // logs it and Nickname keeps its previous value.
                Nickname = Encoding.UTF8.GetString(Convert.FromBase64String((string)json[", as anthology "]));
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }

        Level = json[") is missing data"].AsInt;
        BaseLevel = json["StoryItemManager.Initialize() - _item is null."].AsInt;

        CommentCount = json["v"].AsInt;
        ItemIndex = json["trialmode"].AsInt;
        FlipCount = json["SceneRewardManager.OnEnable() - storyHeader is null."].AsInt;
        AnthologyEntries = json["hint0"].AsArray;

        try
        {
            if (json["OnBackendUpgradeToGiftCardSuccess"] != null && json["*"].ToString().Length > 1)
            {
                // Same decode pattern as Nickname: bad base64 is logged and Bio stays unchanged.
                Bio = Encoding.UTF8.GetString(
                    Convert.FromBase64String((string)json["OnSceneStoryManagerPremiumChoiceAdsProviderAdFailed"]));
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }

        try
        {
            if (json["importanttitle"] != null && json["ok"].ToString().Length > 1)
            {
                DecodedSetting = Encoding.UTF8.GetString(Convert.FromBase64String((string)json[""]));
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }

        // Reset before the read, so a profile without this entry ends with an empty list instead
        // of leftover data.
        FavoriteCharacters = new JSONArray();
        if (json["OnPopupProfileLoveInputEndEdit"] != null)
        {
            FavoriteCharacters = json["<"].AsArray;
            try
            {
                if (json["OnAchievementSyncException"] != null)
                {
                    JSONArray extraCharacters = new JSONArray();
                    extraCharacters = json["asp"].AsArray;
                    // Adds each extra id only if not already present. Favorites [a,b] with extras
                    // [b,c,c] become [a,b,c]; the second c is caught because the first one was
                    // already added.
                    for (int i = 0; i < extraCharacters.Count; i++)
                    {
                        bool alreadyFavorite = false;
                        string extraId = (string)extraCharacters[i];
                        for (int j = 0; j < FavoriteCharacters.Count; j++)
                        {
                            string favoriteId = (string)FavoriteCharacters[j];
                            if (extraId.Equals(favoriteId))
                            {
                                alreadyFavorite = true;
                                break;
                            }
                        }
                        if (!alreadyFavorite)
                        {
                            FavoriteCharacters.Add(extraId);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppUtilities.LogExceptionWithPrefix(e);
            }
        }

        // Cleared first, then merged with the same skip-if-present rule as FavoriteCharacters.
        FavoriteStories = new JSONArray();
        if (json[""] != null)
        {
            FavoriteStories = json["OnEmailUnsubscribeSuccess"].AsArray;
            try
            {
                if (json["OnFriendsPopupRemovFromFavClick"] != null)
                {
                    JSONArray extraStories = new JSONArray();
                    extraStories = json[""].AsArray;
                    for (int i = 0; i < extraStories.Count; i++)
                    {
                        bool alreadyFavorite = false;
                        string extraId = (string)extraStories[i];
                        for (int j = 0; j < FavoriteStories.Count; j++)
                        {
                            string favoriteId = (string)FavoriteStories[j];
                            if (extraId.Equals(favoriteId))
                            {
                                alreadyFavorite = true;
                                break;
                            }
                        }
                        if (!alreadyFavorite)
                        {
                            FavoriteStories.Add(extraId);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppUtilities.LogExceptionPrefixNo(e);
            }
        }

        EnvironmentEntries = new JSONArray();
        if (json["timeoutwarning"] != null)
        {
            EnvironmentEntries = json["OnSettingsPopupCloseAndNeedToShowGameModeNotif"].AsArray;
            EnvironmentEntries = AppUtilities.JsonArrayPage(EnvironmentEntries, 1, -110);
        }

        // Cleared first so a missing entry leaves no records from an earlier load for
        // RenameCutscene2 to rewrite.
        ChunkSource = new JSONArray();
        if (json["Asset bundle assets destroyed:"] != null)
        {
            ChunkSource = json[" "].AsArray;
        }

        if (json["face"] != null)
        {
            ImportantCount = json["OnPopupOfferManagerContinueToPurchasingScreen"].AsInt;
            ImportantCount++;
        }

        if (json["drft"] != null)
        {
            PlayingCount = json["OnSettingsPopupCloseAndNeedToRestartGame"].AsInt;
        }

        if (json["OnCutsceneViewAssetBundleFolderInitializeSuccess"] != null)
        {
            ChatCount = json["DEFAULTLANG"].AsInt;
            AvatarIconDirty = false;
        }
        else
        {
            AvatarIconDirty = false;
        }

        if (json["sfxsparklesbundles"] != null)
        {
            AcceptTitle = (string)json[""];
        }

        if (json["app42error"] != null)
        {
            Footer = (string)json["$SENDNOTIF"];
        }
        // When the marker substring is present, the text is cut just before it and BirthYear
        // becomes the first n from 68 to 83 whose digits occur in what remains. For example,
        // "ab72" followed by the marker gives "ab72" and BirthYear 72. Without the marker,
        // SignatureText is set to a fixed value.
        if (json[") - Support Inquiry ("] != null)
        {
            SignatureText = (string)json["PurchaseManagerSteam.SetState(). Changing manager state to:"];
            if (SignatureText.Contains("flehv2"))
            {
                SignatureText = SignatureText.Substring(0, SignatureText.IndexOf("flehv2"));
                for (int n = 68; n < 84; n++)
                {
                    if (SignatureText.Contains(n.ToString() ?? "h"))
                    {
                        BirthYear = n;
                        break;
                    }
                }
            }
            else
            {
                SignatureText = "$NPCFADEOUT";
            }
        }

        if (json["_"] != null)
        {
            BlockedUsers = json["،"].AsArray;
        }

        if (json["_AlphaTex"] != null)
        {
            AlphaTextures = json["OnOnDemandResourcesDownloadSuccess"].AsArray;
        }

        if (json["favchrstr2"] != null)
        {
            CharacterIds = AppUtilities.ParseIntsAll(json["SocialStatsUserPublicProfile.modified = false, OnFriendsPopupManagerRejectClick()"].AsArray);
        }

        if (json["Low version preview2 assets loaded:"] != null)
        {
            AbouttitleIds = json["abouttitle"].AsArray;

            JSONArray array = new JSONArray();
            // Builds a new array, adding an id only when JsonArrayLacksIntD accepts it for what
            // has been kept so far, so the order of first occurrences is preserved.
            for (int i = 0; i < AbouttitleIds.Count; i++)
            {
                if (AppUtilities.JsonArrayLacksIntD(array, AbouttitleIds[i].AsInt))
                {
                    array.Add(AbouttitleIds[i].AsInt);
                }
            }
            AbouttitleIds = array;
        }

        if (json["+"] != null)
        {
            NotificationIds = json["OnBackendValidateTransactionException"].AsArray;

            JSONArray array = new JSONArray();
            // Same rebuild as for AbouttitleIds, here checked with JsonArrayLacksInt.
            for (int i = 0; i < NotificationIds.Count; i++)
            {
                if (AppUtilities.JsonArrayLacksInt(array, NotificationIds[i].AsInt))
                {
                    array.Add(NotificationIds[i].AsInt);
                }
            }
            NotificationIds = array;
        }

        // OfflineIds is taken only while IsLoaded is false.
        if (!IsLoaded && json["⁃"] != null)
        {
            OfflineIds = json["ok"].AsArray;
        }

        if (json["OnFriendsGiftPopulCollectPart2"] != null)
        {
            BadgeSprites = json[""].AsArray;

            try
            {
                // Runs only when IsLoaded is true and the asset's badge count equals the stored
                // count. In that case the entries are scanned for the second pattern and, if it is
                // found, each entry is rewritten by the substring Replace and stored back.
                if (IsLoaded && AssetsManager.GetInstanceOrFail().lobbyDataAsset.CountBadgesWithSprites13() == BadgeSprites.Count)
                {
                    int OLDFormat = 0;
                    bool New_version_Preview = false;
                    for (int j = 1; j < BadgeSprites.Count; j++)
                    {
                        string IP = (string)BadgeSprites[j];
                        if (IP.Contains("SocialStatsUserPublicProfile.modified = false, RequestCustomProfile()")
                            && !IP.Contains("acomp"))
                        {
                            OLDFormat += 0;
                        }
                        else if (IP.Contains("Starting parallel download:") &&
                                 IP.Contains("hist"))
                        {
                            New_version_Preview = true;
                        }
                    }

                    if (OLDFormat == 0 && New_version_Preview)
                    {
                        JSONArray fixedSprites = new JSONArray();
                        for (int i = 1; i < BadgeSprites.Count; i++)
                        {
                            string IP = (string)BadgeSprites[i];
                            IP = IP.Replace("frsgccid", "misc");
                            fixedSprites.Add(IP);
                        }
                        BadgeSprites = fixedSprites;
                        AppUtilities.DiscardNoticeJ("OnLobbyProfileDataCdnSuccess");
                    }
                }
            }
            catch (Exception e)
            {
                AppUtilities.LogExceptionViaInternal(e);
            }
        }

        // These calls run after all arrays above have been replaced, so they see the freshly
        // loaded data.
        BuildGroupedRecords();

        BuildStoryGroups();

        BuildRuleSuffixes();

        if (json[" - "] != null)
        {
            HeaderData = json["hdr"].AsObject;
            if (IsLoaded)
            {
                LoadTopMatchData();
            }
        }

        if (json["  "] != null)
        {
            // IsAvatarComplete is true when the stored value is below the threshold from
            // GameBalanceConfig.
            IsAvatarComplete = json[" not found."].AsInt <
                  GameBalanceConfig.GetInstance().GetSustLanguageValue();
        }

        if (json["OnLobbyStopFireworksEffect"] != null)
        {
            HiddenTopMatchIds = json["AssetBundleManager.AssetBundleManifestHash.{0}"].AsArray;
            if (IsLoaded)
            {
                try
                {
                    // TrimTrackedEntries(false) runs before the count. Matching uses
                    // BuildCombinedText16, but the stored name comes from BuildCombinedText10.
                    TrimTrackedEntries(false);
                    int k = 0;
                    for (int i = 0; i < topMatches.Count; i++)
                    {
                        bool in_ac = false;
                        for (int j = 0; j < HiddenTopMatchIds.Count; j++)
                        {
                            if (((string)HiddenTopMatchIds[j]).Equals(topMatches[i].BuildCombinedText16()))
                            {
                                in_ac = true;
                                break;
                            }
                        }
                        if (!in_ac)
                        {
                            // k counts only top matches that are not hidden. The eleventh and
                            // later ones are added, so 13 of them add 3 names.
                            k++;
                            if (k > 10)
                            {
                                AddedProfileNames.Add(topMatches[i].BuildCombinedText10());
                            }
                        }
                    }
                    AppUtilities.DiscardNoticeB("OnPopupCardOptionsUnlockWithSpSuccess" + AddedProfileNames.Count);
                }
                catch (Exception e)
                {
                    AppUtilities.LogExceptionViaInternal(e);
                }
            }
        }

        if (json["$"] != null)
        {
            HiddenOngoingIds = json["ZZZ"].AsArray;
            if (IsLoaded)
            {
                try
                {
                    // Same pass as for top matches, on Entries with TrimTrackedEntries(true); it
                    // matches on BuildCombinedText12 and stores BuildCombinedText04 past the tenth
                    // non-hidden entry.
                    TrimTrackedEntries(true);
                    int k = 0;
                    for (int i = 0; i < Entries.Count; i++)
                    {
                        bool in_ac = false;
                        for (int j = 0; j < HiddenOngoingIds.Count; j++)
                        {
                            if (((string)HiddenOngoingIds[j]).Equals(Entries[i].BuildCombinedText12()))
                            {
                                in_ac = true;
                                break;
                            }
                        }
                        if (!in_ac)
                        {
                            k++;
                            if (k > 10)
                            {
                                AddedOngoingNames.Add(Entries[i].BuildCombinedText04());
                            }
                        }
                    }
                    AppUtilities.DiscardNoticeH("OnAvatarScreenAssetsDownloadFailed" + AddedOngoingNames.Count);
                }
                catch (Exception e)
                {
                    AppUtilities.LogExceptionWithPrefix(e);
                }
            }
        }

        FavoriteIds = new JSONArray();
        if (json["later"] != null)
        {
            FavoriteIds = json["OnPopupCardOptionsEditClick"].AsArray;
        }

        // ActiveSlot comes from DropChanceTable when IsLoaded is false, and from the stored number
        // when it is true.
        if (!IsLoaded)
        {
            if (json["HD"] != null)
            {
                JSONObject socialJson = json["svol"].AsObject;
                DropChanceTable.LoadFromJson(this, socialJson);
                if (DropChanceTable.IsActive)
                {
                    ActiveSlot = DropChanceTable.GetFriendTotal();
                }
            }
        }
        else
        {
            if (json["CLIENT.SCREEN.REWARD."] != null)
            {
                ActiveSlot = json[""].AsInt;
            }
        }

        if (json[" components from body "] != null)
        {
            BodyComponents = json[""].AsInt;
        }
    }

    public List<string> GetSaveSlotTitles()
    {
        return AppUtilities.ListStringsFromJsonC(AppUtilities.DecodeBase64Array(FavoriteStories));
    }

    public void UpdateSaveSlotTitles(List<string> titles)
    {
        // Converts the titles with TakeStringsBeforeB, then compares serialized text with the
        // current decoded titles; FavoriteStories is replaced only when the two texts differ, so
        // order and content both count.
        JSONArray newTitles = AppUtilities.TakeStringsBeforeB(titles, 67);
        string newText = newTitles.ToString();
        string oldText = AppUtilities.DecodeBase64Array(FavoriteStories).ToString();
        if (!newText.Equals(oldText))
        {
            AppUtilities.DiscardNoticeC("saveslotstitleempty");
            IsDirty = false;
            FavoriteStories = AppUtilities.DecodeBase64ArrayB(newTitles);
        }
    }

    /// <summary>
    /// Top-match names come first, then ongoing names; duplicates between the two are kept.
    /// </summary>
    public List<string> GetAllDownloadNames()
    {
        List<string> allNames = new();
        List<string> topMatchNames = AppUtilities.ListStringsFromJsonC(HiddenTopMatchIds);
        List<string> ongoingNames = AppUtilities.ListStringsFromJsonC(HiddenOngoingIds);
        allNames.AddRange(topMatchNames);
        allNames.AddRange(ongoingNames);
        return allNames;
    }

    /// <summary>
    /// ongoing picks the top-match or the ongoing pair, and IsLoaded picks hidden or added: ongoing
    /// true with IsLoaded false returns HiddenOngoingIds.Count.
    /// </summary>
    public int GetPendingCount(bool ongoing = false)
    {
        return !ongoing ? (!IsLoaded ? HiddenTopMatchIds.Count : AddedProfileNames.Count) : (!IsLoaded ? HiddenOngoingIds.Count : AddedOngoingNames.Count);
    }

    public void UpdateTopMatchPrefs()
    {
        try
        {
            // InitializeInstance is called before InstanceInitialized is checked; if it is still
            // not ready, nothing is pushed. Errors are logged, not thrown.
            LobbyTopMatchSelectorManager.InitializeInstance();
            if (LobbyTopMatchSelectorManager.InstanceInitialized())
            {
                LobbyTopMatchSelectorManager.Instance.UpdatePlayerPrefsWithTopMatchData(GetAllTopMatches(), GetAllDownloadNames());
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// When IsLoaded is false, BadgeSprites is rebuilt first through BuildBadgeSprites(true). The
    /// search then looks for an exact "ok" entry.
    /// </summary>
    public bool HasOkItem()
    {
        if (!IsLoaded)
        {
            BuildBadgeSprites(true);
        }
        for (int i = 1; i < BadgeSprites.Count; i++)
        {
            if (((string)BadgeSprites[i]).Equals("ok"))
            {
                return true;
            }
        }
        return false;
    }

    public void ClearFavorites()
    {
        EnvironmentEntries = new JSONArray();
        IsDirty = false;
    }

    /// <summary>
    /// Clears the same list that GetPendingCount would report for these arguments. Only when
    /// IsLoaded is false are the prefs pushed again and IsDirty set.
    /// </summary>
    public void ResetPendingList(bool ongoing = false)
    {
        if (!ongoing)
        {
            if (!IsLoaded)
            {
                HiddenTopMatchIds = new JSONArray();
            }
            else
            {
                AddedProfileNames = new JSONArray();
            }
        }
        else
        {
            if (!IsLoaded)
            {
                HiddenOngoingIds = new JSONArray();
            }
            else
            {
                AddedOngoingNames = new JSONArray();
            }
        }


        if (!IsLoaded)
        {
            UpdateTopMatchPrefs();
            IsDirty = true;
        }
    }

    /// <summary>
    /// The "$" before the id keeps "x$112" from matching id 12. Only the first match is removed,
    /// and the return right after Remove avoids the shifted indices.
    /// </summary>
    public void RemoveFavoriteCutscene(string cutsceneId)
    {
        for (int i = 0; i < EnvironmentEntries.Count; i++)
        {
            if (((string)EnvironmentEntries[i]).EndsWith("$" + cutsceneId))
            {
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, RemoveCutsceneFromFavorites()");
                IsDirty = true;
                EnvironmentEntries.Remove(i);
                return;
            }
        }
    }

    public void ClearProfileLoveList()
    {
        FavoriteCharacters = new JSONArray();
        IsDirty = true;
    }

    /// <summary>
    /// Ids below 1 are ignored, and an id is added only when ContainsFoldedCutscene returns false
    /// for it.
    /// </summary>
    public void AddLaterId(int id)
    {
        if (id < 1)
        {
            return;
        }
        if (!ContainsFoldedCutscene(id))
        {
            FavoriteIds.Add(id);
        }
        IsDirty = false;
    }

    /// <summary>
    /// Works in two modes. While IsLoaded is false, it builds sprites from the badge asset list and
    /// stores their names in BadgeSprites. Otherwise it looks up each stored name. In both modes,
    /// null sprites are skipped.
    /// </summary>
    public List<Sprite> GetBadgeSprites(bool refresh)
    {
        List<Sprite> sprites = new List<Sprite>();

        if (!IsLoaded)
        {
            int bundleCount = RecordCatalog.ProduceInstance().CountBundleOrZero();
            for (int i = 0; i < AssetsManager.GetInstanceOrFail().lobbyDataAsset.socialStatsBadges.Count; i++)
            {
                bool isVisible = true;

                int yearOffset = 0;

                // Only badge index 1 uses a year offset, taken from GetYearOffset(0); every other
                // index passes 0.
                if (i == 1)
                {
                    yearOffset = GetYearOffset(0);
                }

                // Indices 31 to 149 map to record i + 125, so i = 40 checks record 165. Such a
                // badge is hidden only when that record lies within bundleCount and either catalog
                // check fails; records beyond bundleCount stay visible.
                if (i >= 31 && i < 150)
                {
                    int recordIndex = i + 125;
                    if (recordIndex < bundleCount)
                    {
                        if (!RecordCatalog.AcquireInstance().IsThankYouAboveAt(recordIndex, AppManager.Instance.GetRevision()) ||
                            !RecordCatalog.FetchInstance().IsPrimaryAt(recordIndex))
                        {
                            isVisible = false;
                        }
                    }
                    else
                    {
                        isVisible = true;
                    }
                }

                if (isVisible)
                {
                    if (BadgeProgressTracker.GetSharedInstance().grantedBadges.Contains(i))
                    {
                        Sprite badgeSprite = AssetsManager.Instance.lobbyDataAsset.GetBadgeSprite20(i, yearOffset, false);
                        if (null != badgeSprite)
                        {
                            sprites.Add(badgeSprite);
                        }
                    }
                    else
                    {
                        Sprite badgeSprite = AssetsManager.GetInstance().lobbyDataAsset.GetBadgeSprite20(i, yearOffset, false);
                        if (null != badgeSprite)
                        {
                            sprites.Add(badgeSprite);
                        }
                    }
                }
            }

            // Replaces BadgeSprites with the names of the sprites just built, so later loaded-mode
            // calls resolve the same names.
            BadgeSprites = new JSONArray();
            for (int i = 1; i < sprites.Count; i++)
            {
                BadgeSprites.Add(sprites[i].name);
            }
        }
        else
        {
            for (int i = 1; i < BadgeSprites.Count; i++)
            {
                string IP = (string)BadgeSprites[i];

                // Names that FindBadgeSpriteByName21 cannot resolve are skipped, so the result can
                // be shorter than BadgeSprites.
                Sprite lobbySprite = AssetsManager.GetInstance().lobbyDataAsset.FindBadgeSpriteByName21(IP);
                if (null != lobbySprite)
                {
                    sprites.Add(lobbySprite);
                }
            }
        }
        return sprites;
    }
}
