/*
 * Holds one save slot's state: ten progress counters, ten Base64-encoded slot strings, per-index
 * avatar descriptors, avatar component names with parallel pack ids, four token lists, a flag
 * bitfield and several scalar indices. LoadFromJson and ToJson turn this state into and out of a
 * SimpleJSON object with short keys. ToJson leaves out zero, negative and empty values, and
 * LoadFromJson resets most absent fields to defaults, so those values survive a round trip as
 * defaults. The toggle methods move tokens between pairs of lists. The avatar helpers look up
 * story saves through AssetQueries and Account.Current.
 */
using System.Collections.Generic;
using System;

using SimpleJSON;
using UnityEngine;

public class SaveSlotData
{
    public int AssetIndex;
    List<ContentDescriptor> avatarEntries = new List<ContentDescriptor>();
    /// <summary>
    /// Ten progress counters, one per slot. ReadProgress and SetProgressAt send any out-of-range
    /// slot to DefaultSlot.
    /// </summary>
    int[] progress;
    /// <summary>
    /// Ten Base64-encoded strings, one per slot. LoadFromJson can replace this array with whatever
    /// "sslt" holds, so its length can differ from ten after a load.
    /// </summary>
    private JSONArray slotStrings = new JSONArray();
    /// <summary>
    /// AvatarComponents and AvatarPackIds are parallel lists. The entry at index i of each belongs
    /// to the same component, and RemoveComponent removes from both at the same index.
    /// </summary>
    public List<string> AvatarComponents = new List<string>();
    public List<int> AvatarPackIds = new List<int>();
    public List<string> EnvSlotRewrites = new List<string>();
    public List<string> EnvHeaderRewrites = new List<string>();
    public List<string> EnvSavedTokens = new List<string>();
    public List<string> EnvHistoryTokens = new List<string>();
    public int AvatarIndex;
    public int AltAvatarIndex;
    /// <summary>
    /// -1 means no secondary index. ToJson writes "find2" only when this is 0 or more, and
    /// LoadFromJson restores -1 when the key is absent.
    /// </summary>
    public int SecondaryIndex = -1;
    public int FavoriteSlot;
    public int LastBadgeSlot;
    public int PlaceholderLimit;
    public int ViewIndex;
    public int Flags;
    /// <summary>
    /// Slot used when a caller passes -1 or an out-of-range slot. It is used without a range check,
    /// so it must lie inside the progress and slot-string arrays.
    /// </summary>
    public int DefaultSlot;

    /// <summary>
    /// Starts with all ten progress values at zero and ten empty slot strings. This replaces the
    /// array created by the field initializer.
    /// </summary>
    public SaveSlotData()
    {
        progress = new int[10];
        for (int f = 0; f < progress.Length; f++)
        {
            progress[f] = 0;
        }

        slotStrings = new JSONArray();
        for (int i = 0; i < 10; i++)
        {
            slotStrings.Add("");
        }
    }

    public bool ContainsComponent(string name)
    {
        for (int i = 0; i < AvatarComponents.Count; i++)
        {
            if (AvatarComponents[i].Equals(name))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Increments ViewIndex and wraps it to 1 once it passes GameConfig2.MediumCooldown. With a
    /// limit of 3 the values run 1, 2, 3, 1. IncrementViewIndex differs only in wrapping to 0.
    /// </summary>
    public void AdvanceViewIndex()
    {
        ViewIndex++;
        if (ViewIndex > GameConfig2.MediumCooldown)
        {
            ViewIndex = 1;
        }
    }

    /// <summary>
    /// Linear search by descriptor Index. When nothing matches, it creates and stores a new
    /// descriptor, so every call returns an entry and an unknown index grows the list. It behaves
    /// the same as EnsureAvatarEntry.
    /// </summary>
    public ContentDescriptor GetOrCreateAvatar(int index)
    {
        for (int i = 0; i < avatarEntries.Count; i++)
        {
            if (avatarEntries[i].Index == index)
            {
                return avatarEntries[i];
            }
        }

        ContentDescriptor entry = new ContentDescriptor();
        entry.Index = index;
        avatarEntries.Add(entry);

        return entry;
    }

    public bool HasFlag(int bit)
    {
        return AppUtilities.IsBitSet(Flags, bit);
    }

    /// <summary>
    /// Paired with ToggleEnvSavedFlag. If the token is in EnvHistoryTokens, only its first match is
    /// removed. Otherwise it is added to EnvSavedTokens unless it is already there. With both lists
    /// empty, calling this and then ToggleEnvSavedFlag with the same token leaves both lists empty
    /// again.
    /// </summary>
    public void ToggleHistoryToken(string token)
    {
        for (int i = 0; i < EnvHistoryTokens.Count; i++)
        {
            if (EnvHistoryTokens[i].Equals(token))
            {
                EnvHistoryTokens.RemoveAt(i);
                return;
            }
        }

        for (int i = 0; i < EnvSavedTokens.Count; i++)
        {
            if (EnvSavedTokens[i].Equals(token))
            {
                return;
            }
        }

        EnvSavedTokens.Add(token);
    }

    /// <summary>
    /// For each component, cuts everything from the first "+" and appends the suffix. It adds the
    /// result only when it differs from the original and is not already in the list. Example:
    /// ["hat+1","shirt"] with "+2" gains "hat+2" and "shirt+2". With "" it gains only "hat".
    /// </summary>
    public void AddSuffixVariants(string suffix, List<string> components)
    {
        // Iterating over a snapshot keeps the variants added during this call from being processed
        // again in the same pass.
        List<string> snapshot = new List<string>(components);

        for (int i = 0; i < snapshot.Count; i++)
        {
            string component = snapshot[i];
            if (component.Contains("+"))
            {
                component = component.Substring(0, component.IndexOf("+"));
            }

            component = component + suffix;

            if (!snapshot[i].Equals(component) && !components.Contains(component))
            {
                components.Add(component);
            }
        }
    }

    /// <summary>
    /// Returns false as soon as any existing save in slots 0–9 of the asset's first story reports
    /// unequal first slots. Missing saves are skipped. When no story index is found, the result is
    /// true.
    /// </summary>
    public bool AreAllAvatarsReady()
    {
        SaveStateSync save = null;
        int storyIndex = AssetQueries.GetFirstAnthologyStoryIndex(AssetIndex);
        if (storyIndex >= 0)
        {
            for (int i = 0; i < 10; i++)
            {
                save = Account.Current.GetStorySave(storyIndex, i);
                if ((save != null) && !save.State.AreFirstSlotsEqual())
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// A slot of -1, the default, or any slot outside 0–9 reads the DefaultSlot counter instead.
    /// </summary>
    public int ReadProgress(int slot = -1)
    {
        if ((slot < 0) || (slot > progress.Length - 1))
        {
            return progress[DefaultSlot];
        }
        else
        {
            return progress[slot];
        }
    }

    /// <summary>
    /// Paired with ToggleEnvHeaderSaved. The token is removed from EnvSlotRewrites if present.
    /// Otherwise it is added to EnvHeaderRewrites unless it is already there.
    /// </summary>
    public void ToggleEnvRewrite(string token)
    {
        for (int i = 0; i < EnvSlotRewrites.Count; i++)
        {
            if (EnvSlotRewrites[i].Equals(token))
            {
                EnvSlotRewrites.RemoveAt(i);
                return;
            }
        }

        for (int i = 0; i < EnvHeaderRewrites.Count; i++)
        {
            if (EnvHeaderRewrites[i].Equals(token))
            {
                return;
            }
        }

        EnvHeaderRewrites.Add(token);
    }


    /// <summary>
    /// Rebuilds the ten-entry array and Base64-encodes the value into the matching position. A slot
    /// outside 0–9 matches no position, so no value changes.
    /// </summary>
    public void SetSlotString(int slot, string value)
    {
        JSONArray updated = new JSONArray();
        for (int i = 0; i < 10; i++)
        {
            if (i == slot)
            {
                updated.Add(AppUtilities.EncodeBase64Text(value));
            }
            else
            {
                updated.Add(slotStrings[i]);
            }
        }

        slotStrings = updated;
    }

    /// <summary>
    /// Counts how many components the avatar would have once auto-suffix variants are added,
    /// without changing AvatarComponents. The pass with i = 0 strips suffixes, and each later pass
    /// adds "+i". Example: ["hat"] with a count of 3 gives "hat+1" and then "hat+2", for a result
    /// of 3. On an exception it logs the error and returns the plain component count.
    /// </summary>
    public int CountAutoSuffixComponents()
    {
        int retint = AvatarComponents.Count;
        try
        {
            AssetAnthology anthology = AssetQueries.GetAnthologyByIndex(this.AssetIndex);
            if ((null != anthology) && (anthology.header.avatarCustomizationType == AvatarCustomizationMode.avatarCustomizationAutoSuffixAndSync))
            {
                if (anthology.header.autoSuffixAndSyncAvatarsCount > 0)
                {
                    List<string> components = new List<string>(AvatarComponents);
                    for (int i = 0; i < anthology.header.autoSuffixAndSyncAvatarsCount; i++)
                    {
                        if (i == 0)
                        {
                            AddSuffixVariants("", components);
                        }
                        else
                        {
                            AddSuffixVariants("+" + (i).ToString(), components);
                        }
                    }

                    retint = components.Count;
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }

        return retint;
    }

    /// <summary>
    /// Restarts the scan after each removal so that every duplicate is removed, not just the first.
    /// Duplicates can arrive through LoadFromJson, which does not deduplicate. AvatarPackIds must
    /// be at least as long as AvatarComponents at each removed index.
    /// </summary>
    public void RemoveComponent(string name)
    {
        bool done = false;
        do
        {
            done = true;
            for (int i = 0; i < AvatarComponents.Count; i++)
            {
                if (AvatarComponents[i].Equals(name))
                {
                    AvatarComponents.RemoveAt(i);
                    AvatarPackIds.RemoveAt(i);
                    done = false;
                    break;
                }
            }
        } while (!done);
    }

    /// <summary>
    /// For each existing component, adds a version that carries the given suffix and the same pack
    /// id. AddComponent skips names that already exist, and the original components stay in place.
    /// The copies fix the loop to the entries that existed before the call, because AddComponent
    /// appends to the live lists.
    /// </summary>
    public void ReplaceSuffixForComponents(string suffix)
    {
        List<string> components = new List<string>(AvatarComponents);
        List<int> packIds = new List<int>(AvatarPackIds);
        for (int i = 0; i < components.Count; i++)
        {
            string component = components[i];
            int packId = packIds[i];
            if (component.Contains("+"))
            {
                component = component.Substring(0, component.IndexOf("+"));
            }

            component = component + suffix;

            if (!components[i].Equals(component))
            {

                AddComponent(component, packId);
            }
        }
    }

    public void IncrementViewIndex()
    {
        ViewIndex++;
        if (ViewIndex > GameConfig2.MediumCooldown)
        {
            ViewIndex = 0;
        }
    }

    /// <summary>
    /// Decodes the stored Base64 text. Slot -1 or any index past the array's end falls back to
    /// DefaultSlot.
    /// </summary>
    public string GetSlotText(int slot = -1)
    {
        if ((slot < 0) || (slot > slotStrings.Count - 1))
        {
            return AppUtilities.DecodeBase64Text(slotStrings[DefaultSlot]);
        }
        else
        {
            return AppUtilities.DecodeBase64Text(slotStrings[slot]);
        }
    }

    public void SetFlagBits(int bit)
    {
        AppUtilities.SetBitChecked(ref Flags, bit);
    }

    /// <summary>
    /// Passes the slot unchanged, including the default -1, to GetStorySave for the asset's first
    /// story and returns that save's AvatarIndex. It returns -1 when there is no story, no save or
    /// an exception. The two methods that follow do the same, except that they log through
    /// LogExceptionViaInternal.
    /// </summary>
    public int GetAvatarIndex(int slot = -1)
    {
        try
        {
            int storyIndex = AssetQueries.GetFirstAnthologyStoryIndex(AssetIndex);
            if (storyIndex >= 0)
            {
                SaveStateSync save = Account.Current.GetStorySave(storyIndex, slot);
                if (save != null)
                {
                    return save.Data.AvatarIndex;
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }

        return -1;
    }

    public int GetAvatarIndexFromAsset(int slot = -1)
    {
        try
        {
            int storyIndex = AssetQueries.GetFirstAnthologyStoryIndex(AssetIndex);
            if (storyIndex >= 0)
            {
                SaveStateSync save = Account.Current.GetStorySave(storyIndex, slot);
                if (save != null)
                {
                    return save.Data.AvatarIndex;
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }

        return -1;
    }

    /// <summary>
    /// Appends only names not already present, pushing the pack id alongside so that both lists
    /// stay aligned.
    /// </summary>
    public void AddComponent(string name, int packId)
    {
        for (int i = 0; i < AvatarComponents.Count; i++)
        {
            if (AvatarComponents[i].Equals(name))
            {
                return;
            }
        }

        AvatarComponents.Add(name);
        AvatarPackIds.Add(packId);
    }

    /// <summary>
    /// Mirror of ToggleHistoryToken. It removes the token from EnvSavedTokens, or otherwise adds it
    /// to EnvHistoryTokens unless it is already there.
    /// </summary>
    public void ToggleEnvSavedFlag(string token)
    {
        for (int i = 0; i < EnvSavedTokens.Count; i++)
        {
            if (EnvSavedTokens[i].Equals(token))
            {
                EnvSavedTokens.RemoveAt(i);
                return;
            }
        }

        for (int i = 0; i < EnvHistoryTokens.Count; i++)
        {
            if (EnvHistoryTokens[i].Equals(token))
            {
                return;
            }
        }

        EnvHistoryTokens.Add(token);
    }

    public int GetAvatarIndexForSlot(int slot = -1)
    {
        try
        {
            int storyIndex = AssetQueries.GetFirstAnthologyStoryIndex(AssetIndex);
            if (storyIndex >= 0)
            {
                SaveStateSync save = Account.Current.GetStorySave(storyIndex, slot);
                if (save != null)
                {
                    return save.Data.AvatarIndex;
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }

        return -1;
    }

    /// <summary>
    /// Fills this object from JSON written by ToJson. Progress slots 1–9 and the slot strings are
    /// only overwritten when their keys are present, so on a reused object absent keys keep the
    /// earlier values. The lists and scalars are cleared or reset first. Any exception is logged,
    /// and fields processed before the failure stay loaded.
    /// </summary>
    public void LoadFromJson(JSONObject json)
    {
        try
        {
            AssetIndex = json["ind"].AsInt;
            SecondaryIndex = -1;
            if (json["find2"] != null)
            {
                SecondaryIndex = json["find2"].AsInt;
            }

            for (int i = 0; i < progress.Length; i++)
            {
                if (i == 0)
                {
                    // Slot 0 is read without a presence check because ToJson always writes "prgr".
                    progress[i] = json["prgr"].AsInt;
                }
                else if (json["prgr" + i.ToString()] != null)
                {
                    progress[i] = json["prgr" + i.ToString()].AsInt;
                }
            }

            if (json["sslt"] != null)
            {
                slotStrings = json["sslt"].AsArray;
            }

            // The descriptors are rebuilt from scratch, so entries created by GetOrCreateAvatar
            // before the load are dropped.
            avatarEntries = new List<ContentDescriptor>();
            if (json["avts"] != null)
            {
                JSONArray avatarsJson = json["avts"].AsArray;
                for (int i = 0; i < avatarsJson.Count; i++)
                {
                    ContentDescriptor entry = new ContentDescriptor();
                    entry.LoadFromJson(avatarsJson[i].AsObject);
                    avatarEntries.Add(entry);
                }
            }

            AvatarComponents.Clear();
            if (json["acomp"] != null)
            {
                JSONArray componentsJson = json["acomp"].AsArray;
                for (int i = 0; i < componentsJson.Count; i++)
                {
                    AvatarComponents.Add(componentsJson[i]);
                }
            }

            AvatarPackIds.Clear();
            if (json["apks"] != null)
            {
                JSONArray packIdsJson = json["apks"].AsArray;
                for (int i = 0; i < packIdsJson.Count; i++)
                {
                    AvatarPackIds.Add(packIdsJson[i].AsInt);
                }
            }

            EnvSlotRewrites.Clear();
            if (json["envlsrw"] != null)
            {
                JSONArray slotRewritesJson = json["envlsrw"].AsArray;
                for (int i = 0; i < slotRewritesJson.Count; i++)
                {
                    EnvSlotRewrites.Add(slotRewritesJson[i]);
                }
            }

            EnvHeaderRewrites.Clear();
            if (json["envlhrw"] != null)
            {
                JSONArray headerRewritesJson = json["envlhrw"].AsArray;
                for (int i = 0; i < headerRewritesJson.Count; i++)
                {
                    EnvHeaderRewrites.Add(headerRewritesJson[i]);
                }
            }

            EnvSavedTokens.Clear();
            if (json["envlsav"] != null)
            {
                JSONArray savedTokensJson = json["envlsav"].AsArray;
                for (int i = 0; i < savedTokensJson.Count; i++)
                {
                    EnvSavedTokens.Add(savedTokensJson[i]);
                }
            }

            EnvHistoryTokens.Clear();
            if (json["envlhav"] != null)
            {
                JSONArray historyTokensJson = json["envlhav"].AsArray;
                for (int i = 0; i < historyTokensJson.Count; i++)
                {
                    EnvHistoryTokens.Add(historyTokensJson[i]);
                }
            }

            Flags = 0;
            if (json["bits"] != null)
            {
                Flags = json["bits"].AsInt;
            }

            DefaultSlot = 0;
            if (json["assli"] != null)
            {
                DefaultSlot = json["assli"].AsInt;
            }

            AvatarIndex = 0;
            if (json["aind"] != null)
            {
                AvatarIndex = json["aind"].AsInt;
            }

            AltAvatarIndex = 0;
            if (json["aindas"] != null)
            {
                AltAvatarIndex = json["aindas"].AsInt;
            }
            FavoriteSlot = 0;
            if (json["fvrt"] != null)
            {
                FavoriteSlot = json["fvrt"].AsInt;
            }

            LastBadgeSlot = 0;
            if (json["laebs"] != null)
            {
                LastBadgeSlot = json["laebs"].AsInt;
            }
            PlaceholderLimit = 0;
            if (json["plht"] != null)
            {
                PlaceholderLimit = json["plht"].AsInt;
            }
            ViewIndex = 0;
            if (json["vwht"] != null)
            {
                ViewIndex = json["vwht"].AsInt;
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Same slot rule as ReadProgress: -1 or an out-of-range slot writes to the DefaultSlot
    /// counter.
    /// </summary>
    public void SetProgressAt(int value, int slot = -1)
    {
        if ((slot < 0) || (slot > progress.Length - 1))
        {
            progress[DefaultSlot] = value;
        }
        else
        {
            progress[slot] = value;
        }
    }


    /// <summary>
    /// Writes integers as strings. AssetIndex and progress slot 0 are always written, while other
    /// progress slots and the scalar fields are written only when above zero. Components and pack
    /// ids are included only when includeComponents is true.
    /// </summary>
    public JSONObject ToJson(bool includeComponents)
    {
        JSONObject result = new JSONObject();
        result["ind"] = AssetIndex.ToString();
        if (SecondaryIndex >= 0)
        {
            result["find2"] = SecondaryIndex.ToString();
        }

        for (int i = 0; i < progress.Length; i++)
        {
            if (i == 0)
            {
                result["prgr"] = progress[i].ToString();
            }
            else if (progress[i] > 0)
            {
                result["prgr" + i.ToString()] = progress[i].ToString();
            }
        }

        // The slot strings are written only when at least one is non-empty, so a slot with only
        // empty strings produces no "sslt" key.
        bool allEmpty = true;
        for (int i = 0; i < slotStrings.Count; i++)
        {
            if (((string)slotStrings[i]).Length > 0)
            {
                allEmpty = false;
                break;
            }
        }

        if (!allEmpty)
        {
            result["sslt"] = slotStrings;
        }

        JSONArray avatarsJson = new JSONArray();
        for (int i = 0; i < avatarEntries.Count; i++)
        {
            avatarsJson.Add(avatarEntries[i].ToJsonObject());
        }

        if (includeComponents)
        {
            if (AvatarComponents.Count > 0)
            {
                JSONArray componentsJson = new JSONArray();
                for (int i = 0; i < AvatarComponents.Count; i++)
                {
                    componentsJson.Add(AvatarComponents[i]);
                }

                result["acomp"] = componentsJson;
            }

            if (AvatarPackIds.Count > 0)
            {
                JSONArray packIdsJson = new JSONArray();
                for (int i = 0; i < AvatarPackIds.Count; i++)
                {
                    packIdsJson.Add(AvatarPackIds[i].ToString());
                }

                result["apks"] = packIdsJson;
            }
        }

        if (avatarsJson.Count > 0)
        {
            result["avts"] = avatarsJson;
        }

        if (EnvSlotRewrites.Count > 0)
        {
            JSONArray slotRewritesJson = new JSONArray();
            for (int i = 0; i < EnvSlotRewrites.Count; i++)
            {
                slotRewritesJson.Add(EnvSlotRewrites[i]);
            }

            result["envlsrw"] = slotRewritesJson;
        }

        if (EnvHeaderRewrites.Count > 0)
        {
            JSONArray headerRewritesJson = new JSONArray();
            for (int i = 0; i < EnvHeaderRewrites.Count; i++)
            {
                headerRewritesJson.Add(EnvHeaderRewrites[i]);
            }

            result["envlhrw"] = headerRewritesJson;
        }

        if (EnvSavedTokens.Count > 0)
        {
            JSONArray savedTokensJson = new JSONArray();
            for (int i = 0; i < EnvSavedTokens.Count; i++)
            {
                savedTokensJson.Add(EnvSavedTokens[i]);
            }

            result["envlsav"] = savedTokensJson;
        }

        if (EnvHistoryTokens.Count > 0)
        {
            JSONArray historyTokensJson = new JSONArray();
            for (int i = 0; i < EnvHistoryTokens.Count; i++)
            {
                historyTokensJson.Add(EnvHistoryTokens[i]);
            }

            result["envlhav"] = historyTokensJson;
        }

        if (Flags > 0)
        {
            result["bits"] = Flags.ToString();
        }

        if (DefaultSlot > 0)
        {
            result["assli"] = DefaultSlot.ToString();
        }

        if (AvatarIndex > 0)
        {
            result["aind"] = AvatarIndex.ToString();
        }

        if (AltAvatarIndex > 0)
        {
            result["aindas"] = AltAvatarIndex.ToString();
        }

        if (FavoriteSlot > 0)
        {
            result["fvrt"] = FavoriteSlot.ToString();
        }

        if (LastBadgeSlot > 0)
        {
            result["laebs"] = LastBadgeSlot.ToString();
        }

        if (PlaceholderLimit > 0)
        {
            result["plht"] = PlaceholderLimit.ToString();
        }

        if (ViewIndex > 0)
        {
            result["vwht"] = ViewIndex.ToString();
        }

        return result;
    }

    /// <summary>
    /// Returns the descriptor for AvatarIndex, creating one on first use.
    /// </summary>
    public ContentDescriptor GetCurrentAvatar()
    {
        return EnsureAvatarEntry(AvatarIndex);
    }

    public ContentDescriptor EnsureAvatarEntry(int index)
    {
        for (int i = 0; i < avatarEntries.Count; i++)
        {
            if (avatarEntries[i].Index == index)
            {
                return avatarEntries[i];
            }
        }

        ContentDescriptor entry = new ContentDescriptor();
        entry.Index = index;
        avatarEntries.Add(entry);

        return entry;
    }

    /// <summary>
    /// Mirror of ToggleEnvRewrite. It removes the token from EnvHeaderRewrites, or otherwise adds
    /// it to EnvSlotRewrites unless it is already there.
    /// </summary>
    public void ToggleEnvHeaderSaved(string token)
    {
        for (int i = 0; i < EnvHeaderRewrites.Count; i++)
        {
            if (EnvHeaderRewrites[i].Equals(token))
            {
                EnvHeaderRewrites.RemoveAt(i);
                return;
            }
        }

        for (int i = 0; i < EnvSlotRewrites.Count; i++)
        {
            if (EnvSlotRewrites[i].Equals(token))
            {
                return;
            }
        }

        EnvSlotRewrites.Add(token);
    }

    /// <summary>
    /// Copies the avatar descriptors, the component and token lists, and the two avatar indices.
    /// Progress, slot strings, flags, AssetIndex and the other scalars are left as they are on this
    /// object.
    /// </summary>
    public void CopyFrom(SaveSlotData other)
    {
        avatarEntries.Clear();
        for (int i = 0; i < other.avatarEntries.Count; i++)
        {
            // New descriptors are created first and then filled through CopyFrom, so this object
            // never shares descriptor instances with the other one.
            avatarEntries.Add(new ContentDescriptor());
        }

        for (int i = 0; i < other.avatarEntries.Count; i++)
        {
            avatarEntries[i].CopyFrom(other.avatarEntries[i]);
        }

        AvatarComponents.Clear();
        for (int i = 0; i < other.AvatarComponents.Count; i++)
        {
            AvatarComponents.Add(other.AvatarComponents[i]);
        }

        AvatarPackIds.Clear();
        for (int i = 0; i < other.AvatarPackIds.Count; i++)
        {
            AvatarPackIds.Add(other.AvatarPackIds[i]);
        }

        EnvSlotRewrites.Clear();
        for (int i = 0; i < other.EnvSlotRewrites.Count; i++)
        {
            EnvSlotRewrites.Add(other.EnvSlotRewrites[i]);
        }

        EnvHeaderRewrites.Clear();
        for (int i = 0; i < other.EnvHeaderRewrites.Count; i++)
        {
            EnvHeaderRewrites.Add(other.EnvHeaderRewrites[i]);
        }

        EnvSavedTokens.Clear();
        for (int i = 0; i < other.EnvSavedTokens.Count; i++)
        {
            EnvSavedTokens.Add(other.EnvSavedTokens[i]);
        }

        EnvHistoryTokens.Clear();
        for (int i = 0; i < other.EnvHistoryTokens.Count; i++)
        {
            EnvHistoryTokens.Add(other.EnvHistoryTokens[i]);
        }

        AvatarIndex = other.AvatarIndex;
        AltAvatarIndex = other.AltAvatarIndex;
    }
}
