using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public partial class LobbyData
{
    public string GetDecodedAvatarIcon()
    {
        return AppUtilities.DecodeBase64Text(this.AvatarIcon);
    }

    public List<string> GetFavoriteCharacterList()
    {
        return AppUtilities.ListStringsFromJsonC(AppUtilities.DecodeBase64Array(this.FavoriteCharacters));
    }

    public void DeleteCutscene(string recordId)
    {
        // Only the first record whose id matches is removed. Entries that fail LoadDollarRecord
        // are skipped. The groups are rebuilt even when nothing was removed.
        for (int i = 0; i < this.ChunkSource.Count; i++)
        {
            RecordParser buffer = new RecordParser();
            if (buffer.LoadDollarRecord((string)this.ChunkSource[i]) && buffer.RecordId.Equals(recordId))
            {
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, DeleteCutscene()");
                this.IsDirty = true;
                this.ChunkSource.Remove(i);
                break;
            }
        }

        this.BuildGroupedRecords();
    }

    /// <summary>
    /// Fields missing from the JSON keep their previous values, so a reused instance can carry data
    /// from an earlier profile. The IsLoaded flag set first decides which branches below run.
    /// </summary>
    public void ParseProfile(JSONObject json)
    {
        this.IsLoaded = (json["rand"] == 1);
        if (json["thmstr"] != null)
        {
            this.AvatarIcon = (string)json["thmstr"];
        }

        // Bad base64 is logged and the previous Nickname is kept. Bio and DecodedSetting below
        // follow the same rule.
        try
        {
            if (json["nick"] != null)
            {
                if (json["nick"].ToString().Length > 0)
                {
                    this.Nickname = UTF8Encoding.UTF8.GetString(Convert.FromBase64String((string)json["nick"]));
                }
            }
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        this.Level = json["lvl"].AsInt;
        this.BaseLevel = json["top"].AsInt;
        this.CommentCount = json["com"].AsInt;
        this.ItemIndex = json["ong"].AsInt;
        this.FlipCount = json["not"].AsInt;
        this.AnthologyEntries = json["alvl"].AsArray;
        try
        {
            if (json["credo"] != null)
            {
                if (json["credo"].ToString().Length > 0)
                {
                    this.Bio = UTF8Encoding.UTF8.GetString(Convert.FromBase64String((string)json["credo"]));
                }
            }
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        try
        {
            if (json["love"] != null)
            {
                if (json["love"].ToString().Length > 0)
                {
                    this.DecodedSetting = UTF8Encoding.UTF8.GetString(Convert.FromBase64String((string)json["love"]));
                }
            }
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        this.FavoriteCharacters = new JSONArray();
        if (json["favchrstr"] != null)
        {
            this.FavoriteCharacters = json["favchrstr"].AsArray;
            try
            {
                // The second list is merged only when the primary list exists. Values already
                // present are skipped, and because each added value joins FavoriteCharacters,
                // repeats inside the second list are dropped too. An exception stops the merge
                // partway but keeps what was already added.
                if (json["favchrstr2"] != null)
                {
                    JSONArray buffer = new JSONArray();
                    buffer = json["favchrstr2"].AsArray;
                    for (int i = 0; i < buffer.Count; i++)
                    {
                        bool alreadyExists = false;
                        string bufferStr = (string)buffer[i];
                        for (int j = 0; j < this.FavoriteCharacters.Count; j++)
                        {
                            string mainStr = (string)this.FavoriteCharacters[j];
                            if (bufferStr.Equals(mainStr))
                            {
                                alreadyExists = true;
                                break;
                            }
                        }
                        if (!alreadyExists)
                        {
                            this.FavoriteCharacters.Add(bufferStr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }
        this.FavoriteStories = new JSONArray();
        if (json["favstostr"] != null)
        {
            this.FavoriteStories = json["favstostr"].AsArray;
            try
            {
                // Same merge rule as favourite characters: appended only if not already present,
                // and only when the primary list was sent.
                if (json["favstostr2"] != null)
                {
                    JSONArray buffer = new JSONArray();
                    buffer = json["favstostr2"].AsArray;
                    for (int i = 0; i < buffer.Count; i++)
                    {
                        bool alreadyExists = false;
                        string bufferStr = (string)buffer[i];
                        for (int j = 0; j < this.FavoriteStories.Count; j++)
                        {
                            string mainStr = (string)this.FavoriteStories[j];
                            if (bufferStr.Equals(mainStr))
                            {
                                alreadyExists = true;
                                break;
                            }
                        }
                        if (!alreadyExists)
                        {
                            this.FavoriteStories.Add(bufferStr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }
        this.EnvironmentEntries = new JSONArray();
        if (json["favcut"] != null)
        {
            this.EnvironmentEntries = json["favcut"].AsArray;
            this.EnvironmentEntries = AppUtilities.JsonArrayPage(this.EnvironmentEntries, 0, 18);
        }
        this.ChunkSource = new JSONArray();
        if (json["cut"] != null)
        {
            this.ChunkSource = json["cut"].AsArray;
        }
        if (json["drs"] != null)
        {
            this.ImportantCount = json["drs"].AsInt;
            // Stored one higher than the sent value: 4 becomes 5.
            this.ImportantCount += 1;
        }
        if (json["lk"] != null)
        {
            this.PlayingCount = json["lk"].AsInt;
        }
        if (json["ccc"] != null)
        {
            this.ChatCount = json["ccc"].AsInt;
            // A missing "ccc" field marks the avatar icon as dirty.
            this.AvatarIconDirty = false;
        }
        else
        {
            this.AvatarIconDirty = true;
        }
        if (json["suid"] != null)
        {
            this.AcceptTitle = (string)json["suid"];
        }
        if (json["pid"] != null)
        {
            this.Footer = (string)json["pid"];
        }
        if (json["acd"] != null)
        {
            this.SignatureText = (string)json["acd"];
            // Only the part before "T" is kept. The first year from 2018 to 2049 found in it sets
            // BirthYear, so "2021-03-05T10:00" gives "2021-03-05" and 2021. Without a "T" the text
            // is cleared and BirthYear is left unchanged.
            if (this.SignatureText.Contains("T"))
            {
                this.SignatureText = this.SignatureText.Substring(0, this.SignatureText.IndexOf("T"));
                for (int i = 2018; i < 2050; i++)
                {
                    if (this.SignatureText.Contains(i.ToString()))
                    {
                        this.BirthYear = i;
                        break;
                    }
                }
            }
            else
            {
                this.SignatureText = "";
            }
        }
        if (json["lksrc"] != null)
        {
            this.BlockedUsers = json["lksrc"].AsArray;
        }
        if (json["ach"] != null)
        {
            this.AlphaTextures = json["ach"].AsArray;
        }
        if (json["colcds"] != null)
        {
            this.CharacterIds = AppUtilities.ParseIntsAll(json["colcds"].AsArray);
        }
        if (json["wshcds"] != null)
        {
            this.AbouttitleIds = json["wshcds"].AsArray;
            JSONArray newWcl = new JSONArray();
            // Duplicates are removed keeping the first occurrence, and values are stored as ints:
            // [3, 5, 3] becomes [3, 5].
            for (int i = 0; i < this.AbouttitleIds.Count; i++)
            {
                if (!AppUtilities.JsonArrayContainsIntLogged(newWcl, this.AbouttitleIds[i].AsInt))
                {
                    newWcl.Add(this.AbouttitleIds[i].AsInt);
                }
            }
            this.AbouttitleIds = newWcl;
        }
        if (json["tdgcds"] != null)
        {
            this.NotificationIds = json["tdgcds"].AsArray;
            JSONArray newWcl = new JSONArray();
            for (int i = 0; i < this.NotificationIds.Count; i++)
            {
                if (!AppUtilities.JsonArrayContainsIntLogged(newWcl, this.NotificationIds[i].AsInt))
                {
                    newWcl.Add(this.NotificationIds[i].AsInt);
                }
            }
            this.NotificationIds = newWcl;
        }
        if (this.IsLoaded == false)
        {
            if (json["bdgs"] != null)
            {
                this.OfflineIds = json["bdgs"].AsArray;
            }
        }
        if (json["bdgsspr"] != null)
        {
            this.BadgeSprites = json["bdgsspr"].AsArray;
            try
            {
                // This pass runs only when IsLoaded is set and the server sent exactly as many
                // badge sprites as the local asset defines.
                if (this.IsLoaded &&
                    AssetsManager.Instance.lobbyDataAsset.CountBadgesWithSprites13() == this.BadgeSprites.Count)
                {
                    int returnZeroCount = 0;
                    bool returnOne = false;
                    for (int i = 0; i < this.BadgeSprites.Count; i++)
                    {
                        string textStr = (string)this.BadgeSprites[i];
                        if (textStr.Contains("locked") && !textStr.Contains("499"))
                        {
                            returnZeroCount += 1;
                        }
                        else if (textStr.Contains("locked") && textStr.Contains("499"))
                        {
                            returnOne = true;
                        }
                    }

                    // Names are rewritten only when at least one locked name contains "499" and no
                    // locked name lacks it. Then "locked" is stripped from every name, so
                    // ["alocked499", "b"] becomes ["a499", "b"].
                    if (returnZeroCount == 0 && returnOne == true)
                    {
                        JSONArray newTrimmedBadges = new JSONArray();
                        for (int i = 0; i < this.BadgeSprites.Count; i++)
                        {
                            string textStr = (string)this.BadgeSprites[i];
                            textStr = textStr.Replace("locked", "");
                            newTrimmedBadges.Add(textStr);
                        }

                        this.BadgeSprites = newTrimmedBadges;
                        AppUtilities.DiscardNoticeJ("Random profile: fixed the socialbadgelocked499 issue.");
                    }
                }
            }
            catch (Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }

        // These builders run after the cut, favourite-story and badge fields are set and before
        // the top-match data is read, so they see this profile's records.
        this.BuildGroupedRecords();
        this.BuildStoryGroups();
        this.BuildRuleSuffixes();

        if (json["tmd"] != null)
        {
            this.HeaderData = json["tmd"].AsObject;
            if (this.IsLoaded)
            {
                // This must stay before the hidden-id passes below, which walk topMatches and
                // Entries.
                this.LoadTopMatchData();
            }
        }
        if (json["rep"] != null)
        {
            // True when the sent value reaches the configured threshold; equal counts.
            this.IsAvatarComplete = (json["rep"].AsInt >= GameBalanceConfig.Instance.GetSustLanguageValue());
        }

        if (json["htme"] != null)
        {
            this.HiddenTopMatchIds = json["htme"].AsArray;
            if (this.IsLoaded == true)
            {
                try
                {
                    this.CleanseHiddenTopMatches(false);
                    int howMany = 0;
                    for (int i = 0; i < this.topMatches.Count; i++)
                    {
                        bool exists = false;
                        for (int j = 0; j < this.HiddenTopMatchIds.Count; j++)
                        {
                            if (((string)this.HiddenTopMatchIds[j]).Equals(this.topMatches[i].BuildCombinedText01()))
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                        {
                            howMany += 1;
                            // Only visible entries after the first ten are recorded. With 14
                            // entries not in the hidden list, the last 4 ids go to
                            // AddedProfileNames. The list is appended to, not cleared here.
                            if (howMany > 10)
                            {
                                this.AddedProfileNames.Add(this.topMatches[i].BuildCombinedText01());
                            }
                        }
                    }

                    AppUtilities.DiscardNoticeB("hiddenTopMatchEntriesRandom:" + (this.AddedProfileNames.Count.ToString()));
                }
                catch (Exception ex)
                {
                    AppUtilities.LogExceptionWithPrefix(ex);
                }
            }
        }
        if (json["htmeo"] != null)
        {
            this.HiddenOngoingIds = json["htmeo"].AsArray;
            if (this.IsLoaded == true)
            {
                try
                {
                    this.CleanseHiddenTopMatches(true);
                    int howMany = 0;
                    for (int i = 0; i < this.Entries.Count; i++)
                    {
                        bool exists = false;
                        for (int j = 0; j < this.HiddenOngoingIds.Count; j++)
                        {
                            if (((string)this.HiddenOngoingIds[j]).Equals(this.Entries[i].BuildCombinedText01()))
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                        {
                            howMany += 1;
                            // Same rule as the top-match pass. Visible ongoing entries beyond the
                            // tenth are appended to AddedOngoingNames.
                            if (howMany > 10)
                            {
                                this.AddedOngoingNames.Add(this.Entries[i].BuildCombinedText01());
                            }
                        }
                    }

                    AppUtilities.DiscardNoticeB(
                        "hiddenTopMatchOngoingEntriesRandom:" +
                        this.AddedOngoingNames.Count.ToString());
                }
                catch (Exception ex)
                {
                    AppUtilities.LogExceptionWithPrefix(ex);
                }
            }
        }

        this.FavoriteIds = new JSONArray();
        if (json["foldcutsto"] != null)
        {
            this.FavoriteIds = json["foldcutsto"].AsArray;
        }

        // Without IsLoaded the slot comes from the parsed friend data, and only if that table has
        // data. With IsLoaded it is read directly from "frcnt".
        if (this.IsLoaded == false)
        {
            if (json["fdata"] != null)
            {
                JSONObject friendData = json["fdata"].AsObject;
                this.DropChanceTable.LoadFromJson(this, friendData);

                if (this.DropChanceTable.IsActive)
                {
                    this.ActiveSlot = this.DropChanceTable.GetFriendTotal();
                }
            }
        }
        else
        {
            if (json["frcnt"] != null)
            {
                this.ActiveSlot = json["frcnt"].AsInt;
            }
        }

        if (json["socdnd"] != null)
        {
            BodyComponents = json["socdnd"].AsInt;
        }
    }

    public int GetActiveSlot()
    {
        if (this.IsLoaded == false)
        {
            if (this.DropChanceTable.IsActive)
            {
                return this.DropChanceTable.GetFriendTotal();
            }
        }
        else
        {
            return this.ActiveSlot;
        }

        // Fallback when IsLoaded is false and the drop chance table is not ready.
        return 1;
    }

    public void SetFavoriteStories(List<string> stories)
    {
        // The new list is compared as serialized text with the decoded stored list. A reorder
        // counts as a change, and an identical list leaves IsDirty untouched.
        JSONArray newFav = AppUtilities.TakeStringsBefore(stories, 18);
        string newFavText = newFav.ToString();
        string storedFavText = AppUtilities.DecodeBase64Array(this.FavoriteStories).ToString();
        if (!newFavText.Equals(storedFavText))
        {
            AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, SetFavoriteStories()");
            this.IsDirty = true;
            // Stored in the form returned by DecodeBase64ArrayB, matching the DecodeBase64Array
            // read used in the comparison above.
            this.FavoriteStories = AppUtilities.DecodeBase64ArrayB(newFav);
        }
    }

    public List<string> GetHiddenTopMatchIds()
    {
        List<string> returnList = new List<string>();
        // Top-match hidden ids come first, then ongoing hidden ids. Duplicates across the two
        // lists are kept.
        List<string> newList = AppUtilities.ListStringsFromJsonC(this.HiddenTopMatchIds);
        List<string> finalisedList = AppUtilities.ListStringsFromJsonC(this.HiddenOngoingIds);
        returnList.AddRange(newList);
        returnList.AddRange(finalisedList);
        return returnList;
    }

    public List<StepLibrary> GetBadgeList()
    {
        return this.BadgeList;
    }

    public List<int> CollectActiveIds()
    {
        List<int> result = new List<int>();
        // With IsLoaded the profile's own card ids are returned without duplicates. Otherwise the
        // list comes from EntryNavigator.
        if (this.IsLoaded== true)
        {
            for (int i = 0; i < this.CharacterIds.Count; i++)
            {
                if (!result.Contains(this.CharacterIds[i]))
                {
                    result.Add(this.CharacterIds[i]);
                }
            }
            return result;
        }
        else
        {
            return EntryNavigator.Instance.CollectActiveIds();
        }
    }

#if false
    public List<StepLibrary> GetBadges()
    {
        return this.BadgeList;
    }
#endif

    public string GetAvatarIconText()
    {
        return AppUtilities.DecodeBase64Text(this.AvatarIcon);
    }

    public List<string> GetValidCardIds()
    {
        try
        {
            List<string> retVal = new List<string>();
            for (int i = 0; i < this.CardIds.Count; i++)
            {
                string charId = this.CardIds[i];
                // The numeric part is taken from before "id" with every "a" removed: "a12id7"
                // gives 12. Only ids whose number finds a card asset are kept.
                charId = charId.Substring(0, charId.IndexOf("id"));
                charId = charId.Replace("a", "");
                int charIdInt = int.Parse(charId);
                if (null != AssetQueries.GetAnthologyByIndex(charIdInt))
                {
                    retVal.Add(this.CardIds[i]);
                }
            }
            return retVal;
        }
        catch (Exception ex)
        {
            // Any id without "id" or with a non-numeric prefix makes the whole unfiltered list
            // come back.
            AppUtilities.LogExceptionWithPrefix(ex);
            return this.CardIds;
        }
    }
}
