/// <summary>
/// Holds one profile's saved state: scene text fields, visible and hidden layer lists, accessory
/// and key registries, NPC pools, event and inventory name/value lists, avatar descriptors with
/// their snapshots, chat logs, seven stats and a set of version numbers. LoadFromJson and ToJson
/// map each piece to a short JSON key, both act only when Index is zero or more, and ToJson leaves
/// out empty or default values that the loader restores. Many collections are parallel lists kept
/// in step by index, so every add and remove touches both sides together. LoadVersion,
/// MaterialVersion and VideoVersion steer which layer and alias routines run. CopyFromSnapshot and
/// ResetProfile clear scene state, and a full CopyFromSnapshot also drops the persistent
/// collections that CopyFrom carries from one profile to another.
/// </summary>
public class PlayerProfile {
    /// <summary>
    /// Within this class only LoadVersion, MaterialVersion and VideoVersion change behavior.
    /// LoadVersion 2 or more sends AddEnvironmentLayer and ToggleEnvironment to the newer layer
    /// handlers, and 3 or more runs layer names through ResolveAlias in the prefix queries.
    /// MaterialVersion 2 or more selects ResolveAliasExtended. VideoVersion below 2 makes the layer
    /// setters ignore video layers that don't end in "loop". The other versions are only stored and
    /// persisted. Each defaults to 0 and is written to JSON only when above 0.
    /// </summary>
    public int LoadVersion;
    public int DataVersion;
    public int VideoVersion;
    public int AudioVersion;
    public int TransitionVersion;
    public int MaterialVersion;
    public int EffectVersion;
    public int AccessoryVersion;
    public int FontVersion;
    public int EmoteVersion;
    /// <summary>
    /// This is the middle part of the Environment+EpisodePosition+Ambience summary that
    /// BuildEnvironmentSummary builds and ParseEnvironmentSummary splits. It is persisted under
    /// "epos" only when above 0, so a negative value reads back as 0.
    /// </summary>
    public int EpisodePosition;
    public int EpisodePositionVersion;
    /// <summary>
    /// Kept as a fraction but persisted as a whole percentage under "lcdp". For example, 0.756 is
    /// written as (int)75.6 = 75 and reads back as 0.75, so anything past two decimals is
    /// truncated. Only values above 0 are written.
    /// </summary>
    public float CompletionRatio;
    public int SceneIndex;
    /// <summary>
    /// Survives CopyFrom (copied from the other profile), ResetProfile and a non-full
    /// CopyFromSnapshot. Only a full reset sets it back to 0.
    /// </summary>
    public int ShotCount;
    public int ChatAttempt;
    /// <summary>
    /// Seven KeyedInt slots created by InitStats and indexed by casting a StatKind to int. GetStat
    /// checks the range and returns 0 outside it. SetStat and the JSON loader index directly, so
    /// they require the index to be below 7.
    /// </summary>
    public KeyedInt[] Stats;
    /// <summary>
    /// Selects entries by their Index field, not by list position. It picks both the default avatar
    /// in Avatars (GetDefaultAvatar) and the working snapshot in AvatarSnapshots
    /// (GetCurrentAvatar), and each lookup creates its entry when none matches.
    /// </summary>
    public int AvatarIndex;
    public int AvatarIndexSecondary;
    /// <summary>
    /// Does a linear name search over AccessoryComponents. A null or empty name answers false
    /// without scanning. HiddenAccessoryComponents is not consulted, so a name registered only as
    /// hidden is reported absent.
    /// </summary>
    public bool HasAccessory(string name) {
        if (name == null || name.Length == 0) {
            return false;
        }
        for (int i = 0; i < AccessoryComponents.Count; i++) {
            if (AccessoryComponents[i].Equals(name)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Rebuilds the shared FilteredNpcPool from NpcPool in order, leaving out names found in
    /// IgnoredNpcs. It returns that same list object on every call, so a caller keeping an earlier
    /// result sees it cleared and refilled by the next call. Duplicates in NpcPool are kept.
    /// </summary>
    public System.Collections.Generic.List<string> FilterNpcPool() {
        FilteredNpcPool.Clear();
        for (int i = 0; i < NpcPool.Count; i++) {
            if (!IsNpcIgnored(NpcPool[i])) {
                FilteredNpcPool.Add(NpcPool[i]);
            }
        }
        return FilteredNpcPool;
    }
    /// <summary>
    /// Replaces both event lists with new empty ones, so their lengths stay equal at 0. Anyone
    /// holding the old lists keeps the old contents. ResetEventValues has the same effect.
    /// </summary>
    public void ResetEventLists() {
        EventVariables = new System.Collections.Generic.List<string>();
        EventValues = new System.Collections.Generic.List<string>();
    }
    /// <summary>
    /// Maps a layer or component name through the material mapping. With MaterialVersion 2 or more,
    /// the extended resolver also answers avatar-slot prefixes, follows chains of mappings and
    /// falls back to the part before a "+". Below 2, the legacy resolver makes a single pass over
    /// the mapping.
    /// </summary>
    public string ResolveAlias(string alias) {
        if (MaterialVersion >= 2) {
            return ResolveAliasExtended(alias);
        }
        return ResolveAliasLegacy(alias);
    }
    /// <summary>
    /// Appends the name only if an equal one is absent, so VisualEffects has no duplicates while it
    /// is filled through here. LoadFromJson takes whatever the stored array holds.
    /// </summary>
    public void AddVisualEffect(string name) {
        for (int i = 0; i < VisualEffects.Count; i++) {
            if (VisualEffects[i].Equals(name)) {
                return;
            }
        }
        VisualEffects.Add(name);
    }
    public void SetVideoVersion(int version) {
        VideoVersion = version;
    }
    /// <summary>
    /// Registers an accessory name with its key at the same index in AccessoryComponents and
    /// AppKeys. A name already present is left as is, including its original key, so calling again
    /// with a different keyId does not rebind it. The paired append is what lets RemoveAccessory,
    /// RemoveAccessoryById and IsAccessoryInUse use one index for both lists.
    /// </summary>
    public void AddAccessory(string name, int keyId) {
        for (int i = 0; i < AccessoryComponents.Count; i++) {
            if (AccessoryComponents[i].Equals(name)) {
                return;
            }
        }
        AccessoryComponents.Add(name);
        AppKeys.Add(keyId);
    }
    public int GetFontVersion() {
        return FontVersion;
    }
    public void SetTransitionVersion(int version) {
        TransitionVersion = version;
    }
    /// <summary>
    /// Copies the flagged slots between two avatars, each found or created by its Index field. Slot
    /// numbers follow the layout used across the class: 0 body, 1 hair, 2 clothes, 3 face, 4
    /// trinket, 5 overlay. Unflagged target slots keep their values. A source created by this call
    /// only offers whatever a new ContentDescriptor starts with.
    /// </summary>
    public void CopyAvatarSlots(int sourceIndex, int targetIndex, bool copyHair, bool copyBody, bool copyClothes, bool copyFace, bool copyTrinket, bool copyOverlay) {
        ContentDescriptor source = GetOrAddAvatar(sourceIndex);
        ContentDescriptor target = GetOrAddAvatar(targetIndex);
        if (copyHair) {
            target.Components[1] = source.Components[1];
        }
        if (copyBody) {
            target.Components[0] = source.Components[0];
        }
        if (copyClothes) {
            target.Components[2] = source.Components[2];
        }
        if (copyFace) {
            target.Components[3] = source.Components[3];
        }
        if (copyTrinket) {
            target.Components[4] = source.Components[4];
        }
        if (copyOverlay) {
            target.Components[5] = source.Components[5];
        }
    }
    /// <summary>
    /// Collects visible layers whose name starts with prefix: unpinned ones first, then pinned, in
    /// first-seen order and without duplicates. Names containing "layervideo" are skipped before
    /// any alias step, so that check uses the stored name. With LoadVersion 3 or more, each name
    /// goes through ResolveAlias first. For example, with MaterialVersion 2, a mapping from hat to
    /// acc_hat2 and prefix "acc_", a stored "hat" appears as "acc_hat2".
    /// </summary>
    public System.Collections.Generic.List<string> GetEnvironmentsWithPrefix(string prefix) {
        System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
        // An empty prefix returns an empty list rather than every layer. A null prefix throws
        // here.
        if (prefix.Length > 0) {
            for (int i = 0; i < EnvironmentLayers.Count; i++) {
                if (!EnvironmentLayers[i].Contains("layervideo")) {
                    string layer = EnvironmentLayers[i];
                    if (GetLoadVersion() >= 3) {
                        layer = ResolveAlias(EnvironmentLayers[i]);
                    }
                    // The prefix test uses the resolved name and the duplicate check looks at the
                    // result list, so two stored names that resolve to the same layer appear once.
                    if (layer.StartsWith(prefix) && !result.Contains(layer)) {
                        result.Add(layer);
                    }
                }
            }
            for (int i = 0; i < PinnedEnvironmentLayers.Count; i++) {
                if (!PinnedEnvironmentLayers[i].Contains("layervideo")) {
                    string layer = PinnedEnvironmentLayers[i];
                    if (GetLoadVersion() >= 3) {
                        layer = ResolveAlias(PinnedEnvironmentLayers[i]);
                    }
                    if (layer.StartsWith(prefix) && !result.Contains(layer)) {
                        result.Add(layer);
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Looks up by list position: an index below Count returns that element, whatever its Index
    /// field holds. Otherwise it appends a new snapshot whose Index is the argument. For example,
    /// with two snapshots, GetAvatarSnapshot(5) appends at position 2, and a second call with 5
    /// finds 5 not below 3 and appends again. GetOrAddAvatarSnapshot looks up by the Index field
    /// instead.
    /// </summary>
    public ContentDescriptor GetAvatarSnapshot(int index) {
        if (index < AvatarSnapshots.Count) {
            return AvatarSnapshots[index];
        }
        ContentDescriptor snapshot = new ContentDescriptor();
        snapshot.Index = index;
        AvatarSnapshots.Add(snapshot);
        return snapshot;
    }
    /// <summary>
    /// Acts as the show half of a toggle over the rewritable pair. A name in HiddenRewritableLayers
    /// is only taken out of it; otherwise the name is added to RewritableLayers unless already
    /// there. ToggleRewritableLayerEntry is the mirror, so calling this and then that for a name
    /// absent from both lists leaves both as they started.
    /// </summary>
    public void ToggleRewritableLayer(string name) {
        // With VideoVersion below 2, names containing "layervideo" are ignored unless they end in
        // "loop": "bg_layervideo_intro" is dropped while "bg_layervideo_loop" goes through. From
        // VideoVersion 2 both go through. The same guard opens the other guarded layer setters.
        if (VideoVersion < 2 && name.Contains("layervideo") && !name.EndsWith("loop")) {
            return;
        }
        for (int i = 0; i < HiddenRewritableLayers.Count; i++) {
            if (HiddenRewritableLayers[i].Equals(name)) {
                HiddenRewritableLayers.RemoveAt(i);
                return;
            }
        }
        for (int i = 0; i < RewritableLayers.Count; i++) {
            if (RewritableLayers[i].Equals(name)) {
                return;
            }
        }
        RewritableLayers.Add(name);
    }
    public void SetAccessoryVersion(int version) {
        AccessoryVersion = version;
    }
    public void SetMaterialVersion(int version) {
        MaterialVersion = version;
    }
    /// <summary>
    /// Makes one pass over the mapping in list order, because the break ends the while after its
    /// first round. Within that pass, any later source equal to the current value rewrites it
    /// again, so a chain is followed only when listed in order. With sources [a, b] and
    /// destinations [b, c], "a" becomes "c". With sources [b, a] and destinations [c, b], "a" stops
    /// at "b". An unmapped name comes back unchanged.
    /// </summary>
    private string ResolveAliasLegacy(string alias) {
        int passes = 5;
        string current = alias;
        while (passes > 0) {
            passes--;
            for (int i = 0; i < MaterialSources.Count; i++) {
                if (MaterialSources[i].Equals(current)) {
                    current = MaterialDestinations[i];
                }
            }
            break;
        }
        return current;
    }
    /// <summary>
    /// Finds or creates the chat log tagged with ChatSetting, creating it in the unpinned list. An
    /// existing log with that tag in either list is returned as it is.
    /// </summary>
    public EventLog GetDefaultChannel() {
        return GetOrAddChat(ChatSetting, false);
    }
    /// <summary>
    /// Writes into the snapshot found or created by snapshotIndex (matched by Index field). Its six
    /// slots are blanked, Percent is set, and only the flagged slots are filled from the default
    /// avatar. For example, with copyHair and copyFace only and a default avatar of [b, h, c, f, t,
    /// o], the snapshot becomes ["", h, "", f, "", ""]. CommitAvatar later copies the non-empty
    /// slots back.
    /// </summary>
    public void RestoreAvatar(int percent, int snapshotIndex, bool copyHair, bool copyBody, bool copyClothes, bool copyFace, bool copyTrinket, bool copyOverlay) {
        ContentDescriptor snapshot = GetOrAddAvatarSnapshot(snapshotIndex);
        ContentDescriptor avatar = GetDefaultAvatar();
        // The slots are replaced before copying so unflagged slots end up empty rather than
        // keeping older values. CommitAvatar and GetAvatarCopy treat an empty slot as "leave
        // unchanged".
        snapshot.Components = new string[]{"", "", "", "", "", ""};
        snapshot.Percent = percent;
        if (copyHair) {
            snapshot.Components[1] = avatar.Components[1];
        }
        if (copyBody) {
            snapshot.Components[0] = avatar.Components[0];
        }
        if (copyClothes) {
            snapshot.Components[2] = avatar.Components[2];
        }
        if (copyFace) {
            snapshot.Components[3] = avatar.Components[3];
        }
        if (copyTrinket) {
            snapshot.Components[4] = avatar.Components[4];
        }
        if (copyOverlay) {
            snapshot.Components[5] = avatar.Components[5];
        }
    }
    public int GetEffectVersion() {
        return EffectVersion;
    }
    /// <summary>
    /// With LoadVersion 2 or more, the call goes to ApplyEnvironmentLayer, which applies the video
    /// guard, drops the name from the matching hidden list and then adds it to the visible list.
    /// Older profiles go to ToggleNpcEnvironment, which has no video guard and, for a hidden name,
    /// only un-hides it. For example, "fog" in HiddenLayers ends in EnvironmentLayers under
    /// LoadVersion 2, but in neither list under LoadVersion 1.
    /// </summary>
    public void AddEnvironmentLayer(string name, bool pinned = false) {
        if (LoadVersion >= 2) {
            ApplyEnvironmentLayer(name, pinned);
            return;
        }
        ToggleNpcEnvironment(name, pinned);
    }
    public int GetAvatarSnapshotCount() {
        return AvatarSnapshots.Count;
    }
    /// <summary>
    /// Acts as the hide half of a toggle over the saved pair, mirroring ToggleHiddenSavedLayer. A
    /// name in SavedLayers is only removed from it, first match only; otherwise the name goes into
    /// HiddenSavedLayers unless already there.
    /// </summary>
    public void ToggleSavedLayer(string name) {
        if (VideoVersion < 2 && name.Contains("layervideo") && !name.EndsWith("loop")) {
            return;
        }
        for (int i = 0; i < SavedLayers.Count; i++) {
            if (SavedLayers[i].Equals(name)) {
                SavedLayers.RemoveAt(i);
                return;
            }
        }
        for (int i = 0; i < HiddenSavedLayers.Count; i++) {
            if (HiddenSavedLayers[i].Equals(name)) {
                return;
            }
        }
        HiddenSavedLayers.Add(name);
    }
    /// <summary>
    /// Carries the persistent part of another profile into this one: pinned, rewritable and saved
    /// layer lists, material mapping, NPC pool, accessories and every key list, avatars, pinned
    /// chat logs, AvatarIndex, AvatarIndexSecondary and ShotCount. This is the set a full
    /// CopyFromSnapshot clears, except the event lists and avatar snapshots, which are not copied.
    /// Scene strings, unpinned layers, stats and versions stay as they were. Lists are cleared in
    /// place and refilled, so existing references see the new contents.
    /// </summary>
    public void CopyFrom(PlayerProfile other) {
        PinnedEnvironmentLayers.Clear();
        for (int i = 0; i < other.PinnedEnvironmentLayers.Count; i++) {
            PinnedEnvironmentLayers.Add(other.PinnedEnvironmentLayers[i]);
        }
        PinnedHiddenLayers.Clear();
        for (int i = 0; i < other.PinnedHiddenLayers.Count; i++) {
            PinnedHiddenLayers.Add(other.PinnedHiddenLayers[i]);
        }
        RewritableLayers.Clear();
        for (int i = 0; i < other.RewritableLayers.Count; i++) {
            RewritableLayers.Add(other.RewritableLayers[i]);
        }
        HiddenRewritableLayers.Clear();
        for (int i = 0; i < other.HiddenRewritableLayers.Count; i++) {
            HiddenRewritableLayers.Add(other.HiddenRewritableLayers[i]);
        }
        SavedLayers.Clear();
        for (int i = 0; i < other.SavedLayers.Count; i++) {
            SavedLayers.Add(other.SavedLayers[i]);
        }
        HiddenSavedLayers.Clear();
        for (int i = 0; i < other.HiddenSavedLayers.Count; i++) {
            HiddenSavedLayers.Add(other.HiddenSavedLayers[i]);
        }
        MaterialSources.Clear();
        for (int i = 0; i < other.MaterialSources.Count; i++) {
            MaterialSources.Add(other.MaterialSources[i]);
        }
        // The loop is bounded by other.MaterialSources.Count, so it relies on the other profile's
        // source and destination lists having the same length. SetMaterialMapping and
        // RemoveMaterialMapping keep them that way.
        MaterialDestinations.Clear();
        for (int i = 0; i < other.MaterialSources.Count; i++) {
            MaterialDestinations.Add(other.MaterialDestinations[i]);
        }
        NpcPool.Clear();
        for (int i = 0; i < other.NpcPool.Count; i++) {
            NpcPool.Add(other.NpcPool[i]);
        }
        AccessoryComponents.Clear();
        for (int i = 0; i < other.AccessoryComponents.Count; i++) {
            AccessoryComponents.Add(other.AccessoryComponents[i]);
        }
        HiddenAccessoryComponents.Clear();
        for (int i = 0; i < other.HiddenAccessoryComponents.Count; i++) {
            HiddenAccessoryComponents.Add(other.HiddenAccessoryComponents[i]);
        }
        AppKeys.Clear();
        for (int i = 0; i < other.AppKeys.Count; i++) {
            AppKeys.Add(other.AppKeys[i]);
        }
        AppKeyHidden.Clear();
        for (int i = 0; i < other.AppKeyHidden.Count; i++) {
            AppKeyHidden.Add(other.AppKeyHidden[i]);
        }
        AppSpecialKeys.Clear();
        for (int i = 0; i < other.AppSpecialKeys.Count; i++) {
            AppSpecialKeys.Add(other.AppSpecialKeys[i]);
        }
        AppSpecialKeySecondary.Clear();
        for (int i = 0; i < other.AppSpecialKeySecondary.Count; i++) {
            AppSpecialKeySecondary.Add(other.AppSpecialKeySecondary[i]);
        }
        AppSpecialKeyThird.Clear();
        for (int i = 0; i < other.AppSpecialKeyThird.Count; i++) {
            AppSpecialKeyThird.Add(other.AppSpecialKeyThird[i]);
        }
        // Fresh descriptors are built and then filled by ContentDescriptor.CopyFrom, so this
        // profile's Avatars holds its own descriptor objects rather than the other profile's
        // instances. Building all of them first keeps the list positions aligned with the source.
        Avatars.Clear();
        for (int i = 0; i < other.Avatars.Count; i++) {
            Avatars.Add(new ContentDescriptor());
        }
        for (int i = 0; i < other.Avatars.Count; i++) {
            Avatars[i].CopyFrom(other.Avatars[i]);
        }
        // The pinned chat logs are handled the same way: new EventLog objects are seeded from the
        // other profile's logs through SeedFromPeer, position by position.
        PinnedChatSessions.Clear();
        for (int i = 0; i < other.PinnedChatSessions.Count; i++) {
            PinnedChatSessions.Add(new EventLog());
        }
        for (int i = 0; i < other.PinnedChatSessions.Count; i++) {
            PinnedChatSessions[i].SeedFromPeer(other.PinnedChatSessions[i]);
        }
        AvatarIndex = other.AvatarIndex;
        AvatarIndexSecondary = other.AvatarIndexSecondary;
        ShotCount = other.ShotCount;
    }
    /// <summary>
    /// Reads a profile written by ToJson. Only "ind" is read unconditionally; when it is negative
    /// nothing else is touched and every other field keeps its current value. Each key sits in its
    /// own try, so a bad value is logged through AppUtilities.LogExceptionWithPrefix and the rest
    /// still loads. An absent key restores the default ToJson leaves out: "" for strings, empty
    /// lists, 0 for counters, 1 for MusicVolume and LockState, -1 for ResetIndex and "en" for
    /// Language.
    /// </summary>
    public void LoadFromJson(SimpleJSON.JSONObject json) {
        Index = json["ind"].AsInt;
        if (Index >= 0) {
            try {
                // This field goes through AppUtilities.DecodeBase64Text, matching the
                // EncodeBase64Text that ToJson applies. The same pairing holds for "chtopn",
                // "chtmet", "cmeta", "cmetaotm" and each "eval" entry. "pov", "env", "envs", "amb"
                // and "mus" are stored as plain strings.
                InkName = (string)json["ink"];
                if (InkName == null) {
                    InkName = "";
                } else {
                    InkName = AppUtilities.DecodeBase64Text(InkName);
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                PointOfView = (string)json["pov"];
                if (PointOfView == null) {
                    PointOfView = "";
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                Environment = (string)json["env"];
                if (Environment == null) {
                    Environment = "";
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                EnvironmentSummary = (string)json["envs"];
                if (EnvironmentSummary == null) {
                    EnvironmentSummary = "";
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                Ambience = (string)json["amb"];
                if (Ambience == null) {
                    Ambience = "";
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                Music = (string)json["mus"];
                if (Music == null) {
                    Music = "";
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                ChatOpening = (string)json["chtopn"];
                if (ChatOpening == null) {
                    ChatOpening = "";
                } else {
                    ChatOpening = AppUtilities.DecodeBase64Text(ChatOpening);
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                ChatMeta = (string)json["chtmet"];
                if (ChatMeta == null) {
                    ChatMeta = "";
                } else {
                    ChatMeta = AppUtilities.DecodeBase64Text(ChatMeta);
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                ChatMetadata = (string)json["cmeta"];
                if (ChatMetadata == null) {
                    ChatMetadata = "";
                } else {
                    ChatMetadata = AppUtilities.DecodeBase64Text(ChatMetadata);
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                ChatMetaOther = (string)json["cmetaotm"];
                if (ChatMetaOther == null) {
                    ChatMetaOther = "";
                } else {
                    ChatMetaOther = AppUtilities.DecodeBase64Text(ChatMetaOther);
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // Plain string lists are cleared in place before reading, so an absent key leaves
                // them empty. An error part-way through keeps the items read before it.
                VisualEffects.Clear();
                if (json["veff"] != null) {
                    SimpleJSON.JSONArray items = json["veff"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        VisualEffects.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                EventVariables.Clear();
                if (json["evar"] != null) {
                    SimpleJSON.JSONArray items = json["evar"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        EventVariables.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // Values pair by position with the "evar" names, so the pairing holds only if the
                // two stored arrays have equal length and order.
                EventValues.Clear();
                if (json["eval"] != null) {
                    SimpleJSON.JSONArray items = json["eval"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        EventValues.Add(AppUtilities.DecodeBase64Text((string)items[i]));
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // "msrc" and "mdst" are read separately and paired by position, the same way
                // ToJson wrote them. ResolveAlias and SetMaterialMapping rely on that alignment.
                MaterialSources.Clear();
                if (json["msrc"] != null) {
                    SimpleJSON.JSONArray items = json["msrc"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        MaterialSources.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                MaterialDestinations.Clear();
                if (json["mdst"] != null) {
                    SimpleJSON.JSONArray items = json["mdst"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        MaterialDestinations.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                EnvironmentLayers.Clear();
                if (json["envls"] != null) {
                    SimpleJSON.JSONArray items = json["envls"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        EnvironmentLayers.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                PinnedEnvironmentLayers.Clear();
                if (json["envlsp"] != null) {
                    SimpleJSON.JSONArray items = json["envlsp"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        PinnedEnvironmentLayers.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                HiddenLayers.Clear();
                if (json["envlh"] != null) {
                    SimpleJSON.JSONArray items = json["envlh"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        HiddenLayers.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                PinnedHiddenLayers.Clear();
                if (json["envlhp"] != null) {
                    SimpleJSON.JSONArray items = json["envlhp"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        PinnedHiddenLayers.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                RewritableLayers.Clear();
                if (json["envlsrw"] != null) {
                    SimpleJSON.JSONArray items = json["envlsrw"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        RewritableLayers.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                HiddenRewritableLayers.Clear();
                if (json["envlhrw"] != null) {
                    SimpleJSON.JSONArray items = json["envlhrw"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        HiddenRewritableLayers.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                SavedLayers.Clear();
                if (json["envlsav"] != null) {
                    SimpleJSON.JSONArray items = json["envlsav"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        SavedLayers.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                HiddenSavedLayers.Clear();
                if (json["envlhav"] != null) {
                    SimpleJSON.JSONArray items = json["envlhav"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        HiddenSavedLayers.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // "scki2" names and "sckv2" values pair by position for GetSckValue and
                // SetSckValue.
                SckInventory.Clear();
                if (json["scki2"] != null) {
                    SimpleJSON.JSONArray items = json["scki2"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        SckInventory.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                SckValues.Clear();
                if (json["sckv2"] != null) {
                    SimpleJSON.JSONArray items = json["sckv2"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        SckValues.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                CmeEntries.Clear();
                if (json["cmec"] != null) {
                    SimpleJSON.JSONArray items = json["cmec"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        CmeEntries.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                NpcPool.Clear();
                if (json["npcp"] != null) {
                    SimpleJSON.JSONArray items = json["npcp"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        NpcPool.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                IgnoredNpcs.Clear();
                if (json["npcpi"] != null) {
                    SimpleJSON.JSONArray items = json["npcpi"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        IgnoredNpcs.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                AccessoryComponents.Clear();
                if (json["acomp"] != null) {
                    SimpleJSON.JSONArray items = json["acomp"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        AccessoryComponents.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                HiddenAccessoryComponents.Clear();
                if (json["hacomp"] != null) {
                    SimpleJSON.JSONArray items = json["hacomp"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        HiddenAccessoryComponents.Add((string)items[i]);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // Key lists are read with AsInt, matching the numbers ToJson writes through
                // ToString. "apks" pairs by position with "acomp", and "aspks", "aspkss" and
                // "aspksk" pair with each other.
                AppKeyHidden.Clear();
                if (json["apkshe"] != null) {
                    SimpleJSON.JSONArray items = json["apkshe"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        AppKeyHidden.Add(items[i].AsInt);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                AppKeys.Clear();
                if (json["apks"] != null) {
                    SimpleJSON.JSONArray items = json["apks"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        AppKeys.Add(items[i].AsInt);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                AppSpecialKeys.Clear();
                if (json["aspks"] != null) {
                    SimpleJSON.JSONArray items = json["aspks"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        AppSpecialKeys.Add(items[i].AsInt);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                AppSpecialKeySecondary.Clear();
                if (json["aspkss"] != null) {
                    SimpleJSON.JSONArray items = json["aspkss"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        AppSpecialKeySecondary.Add(items[i].AsInt);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                AppSpecialKeyThird.Clear();
                if (json["aspksk"] != null) {
                    SimpleJSON.JSONArray items = json["aspksk"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        AppSpecialKeyThird.Add(items[i].AsInt);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // Starts from a new empty object so an absent "snap" key does not leave the
                // previous Snapshot in place.
                Snapshot = new SimpleJSON.JSONObject();
                if (json["snap"] != null) {
                    Snapshot = json["snap"].AsObject;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // Chat logs, avatars, snapshots and NPC descriptors are rebuilt as new lists of
                // new objects, each filled by its own loader. A reference to an old list keeps the
                // old objects.
                ChatSessions = new System.Collections.Generic.List<EventLog>();
                if (json["chtss"] != null) {
                    SimpleJSON.JSONArray items = json["chtss"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        EventLog session = new EventLog();
                        session.LoadJsonSsidHist(items[i].AsObject);
                        ChatSessions.Add(session);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                PinnedChatSessions = new System.Collections.Generic.List<EventLog>();
                if (json["chtssp"] != null) {
                    SimpleJSON.JSONArray items = json["chtssp"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        EventLog session = new EventLog();
                        session.LoadJsonSsidHist(items[i].AsObject);
                        PinnedChatSessions.Add(session);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                Avatars = new System.Collections.Generic.List<ContentDescriptor>();
                if (json["avts"] != null) {
                    SimpleJSON.JSONArray items = json["avts"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        ContentDescriptor avatar = new ContentDescriptor();
                        avatar.LoadFromJson(items[i].AsObject);
                        Avatars.Add(avatar);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                AvatarSnapshots = new System.Collections.Generic.List<ContentDescriptor>();
                if (json["avtssnap"] != null) {
                    SimpleJSON.JSONArray items = json["avtssnap"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        ContentDescriptor snapshot = new ContentDescriptor();
                        snapshot.LoadFromJson(items[i].AsObject);
                        // Snapshots whose IsEmpty is true are dropped, the same filter ToJson
                        // applies, so empty snapshots do not survive a save and load.
                        if (!snapshot.IsEmpty()) {
                            AvatarSnapshots.Add(snapshot);
                        }
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                Npcs = new System.Collections.Generic.List<ContentDescriptor>();
                if (json["anpcs"] != null) {
                    SimpleJSON.JSONArray items = json["anpcs"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        ContentDescriptor npc = new ContentDescriptor();
                        npc.LoadFromJson(items[i].AsObject);
                        Npcs.Add(npc);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                EpisodePosition = 0;
                if (json["epos"] != null) {
                    EpisodePosition = json["epos"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                EpisodePositionVersion = 0;
                if (json["eposv"] != null) {
                    EpisodePositionVersion = json["eposv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                CompletionRatio = 0f;
                if (json["lcdp"] != null) {
                    // Read as an integer percentage and divided by 100, so "75" gives 0.75.
                    float percent = json["lcdp"].AsInt;
                    CompletionRatio = percent / 100f;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // Defaults to full volume 1 and is stored as a whole percentage only when below 1.
                // "50" reads back as 0.5. A volume of 0.005 is written as 0 and reads back as 0.
                MusicVolume = 1f;
                if (json["musvol"] != null) {
                    float volume = json["musvol"].AsInt;
                    MusicVolume = volume / 100f;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                SceneIndex = 0;
                if (json["sia"] != null) {
                    SceneIndex = json["sia"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                ShotCount = 0;
                if (json["shnts"] != null) {
                    ShotCount = json["shnts"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                ChatAttempt = 0;
                if (json["chata"] != null) {
                    ChatAttempt = json["chata"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                ChatSetting = "";
                if (json["chass"] != null) {
                    ChatSetting = (string)json["chass"];
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // A null result falls back to "en", the value ToJson never writes.
                Language = (string)json["dlng"];
                if (Language == null) {
                    Language = "en";
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // InitStats first restores seven zero slots, so an absent key means all zeros and
                // a shorter array leaves the remaining slots at 0. An array longer than seven
                // throws at the eighth element; that is logged and the first seven values stay.
                InitStats();
                if (json["stats"] != null) {
                    SimpleJSON.JSONArray items = json["stats"].AsArray;
                    for (int i = 0; i < items.Count; i++) {
                        Stats[i] = new KeyedInt(items[i].AsInt);
                    }
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // Defaults to 1. ToJson writes it only when it is 0, so any value other than 0
                // reads back as 1.
                LockState = 1;
                if (json["alck"] != null) {
                    LockState = json["alck"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                AvatarIndex = 0;
                if (json["aind"] != null) {
                    AvatarIndex = json["aind"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                AvatarIndexSecondary = 0;
                if (json["aindas"] != null) {
                    AvatarIndexSecondary = json["aindas"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // The default of -1 is never written. Any value of 0 or more is persisted under
                // "rsind".
                ResetIndex = -1;
                if (json["rsind"] != null) {
                    ResetIndex = json["rsind"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                // Each version number defaults to 0 and is written only when above 0, so a
                // negative version reads back as 0. FontVersion, EffectVersion and EmoteVersion
                // are loaded here too, but ResetProfile and CopyFromSnapshot leave those three
                // alone.
                LoadVersion = 0;
                if (json["lsv"] != null) {
                    LoadVersion = json["lsv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                DataVersion = 0;
                if (json["dsv"] != null) {
                    DataVersion = json["dsv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                VideoVersion = 0;
                if (json["vsv"] != null) {
                    VideoVersion = json["vsv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                AudioVersion = 0;
                if (json["asv"] != null) {
                    AudioVersion = json["asv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                TransitionVersion = 0;
                if (json["trsv"] != null) {
                    TransitionVersion = json["trsv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                FontVersion = 0;
                if (json["fsv"] != null) {
                    FontVersion = json["fsv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                EffectVersion = 0;
                if (json["esv"] != null) {
                    EffectVersion = json["esv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                AccessoryVersion = 0;
                if (json["acsv"] != null) {
                    AccessoryVersion = json["acsv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                EmoteVersion = 0;
                if (json["emsv"] != null) {
                    EmoteVersion = json["emsv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
            try {
                MaterialVersion = 0;
                if (json["msv"] != null) {
                    MaterialVersion = json["msv"].AsInt;
                }
            } catch (System.Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }
    }
    /// <summary>
    /// Builds the JSON that LoadFromJson reads. "ind" is always written; the other fields are
    /// written under their short keys only when Index is 0 or more. Empty strings, empty lists and
    /// default numbers are left out, and the loader turns them back into the same defaults, so a
    /// round trip keeps values apart from the percentage truncation. Numbers are written in their
    /// string form and read back with AsInt.
    /// </summary>
    public SimpleJSON.JSONObject ToJson() {
        SimpleJSON.JSONObject json = new SimpleJSON.JSONObject();
        json["ind"] = Index.ToString();
        if (Index >= 0) {
            if (InkName.Length > 0) {
                json["ink"] = AppUtilities.EncodeBase64Text(InkName);
            }
            if (PointOfView.Length > 0) {
                json["pov"] = PointOfView;
            }
            if (Environment.Length > 0) {
                json["env"] = Environment;
            }
            if (EnvironmentSummary.Length > 0) {
                json["envs"] = EnvironmentSummary;
            }
            if (Ambience.Length > 0) {
                json["amb"] = Ambience;
            }
            if (Music.Length > 0) {
                json["mus"] = Music;
            }
            if (ChatOpening.Length > 0) {
                json["chtopn"] = AppUtilities.EncodeBase64Text(ChatOpening);
            }
            if (ChatMeta.Length > 0) {
                json["chtmet"] = AppUtilities.EncodeBase64Text(ChatMeta);
            }
            if (ChatMetadata.Length > 0) {
                json["cmeta"] = AppUtilities.EncodeBase64Text(ChatMetadata);
            }
            if (ChatMetaOther.Length > 0) {
                json["cmetaotm"] = AppUtilities.EncodeBase64Text(ChatMetaOther);
            }
            // Each of these arrays is filled first and attached only if at least one entry
            // results.
            SimpleJSON.JSONArray chats, pinnedChats, avatars, snapshots, npcs;
            if (VisualEffects.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < VisualEffects.Count; i++) {
                    items.Add(VisualEffects[i]);
                }
                json["veff"] = items;
            }
            if (EventVariables.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < EventVariables.Count; i++) {
                    items.Add(EventVariables[i]);
                }
                json["evar"] = items;
            }
            if (EventValues.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < EventValues.Count; i++) {
                    items.Add(AppUtilities.EncodeBase64Text(EventValues[i]));
                }
                json["eval"] = items;
            }
            // The mapping is written as two arrays in the same order, which is what lets the
            // loader pair them again by position.
            if (MaterialSources.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < MaterialSources.Count; i++) {
                    items.Add(MaterialSources[i]);
                }
                json["msrc"] = items;
            }
            if (MaterialDestinations.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < MaterialDestinations.Count; i++) {
                    items.Add(MaterialDestinations[i]);
                }
                json["mdst"] = items;
            }
            if (EnvironmentLayers.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < EnvironmentLayers.Count; i++) {
                    items.Add(EnvironmentLayers[i]);
                }
                json["envls"] = items;
            }
            if (PinnedEnvironmentLayers.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < PinnedEnvironmentLayers.Count; i++) {
                    items.Add(PinnedEnvironmentLayers[i]);
                }
                json["envlsp"] = items;
            }
            if (HiddenLayers.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < HiddenLayers.Count; i++) {
                    items.Add(HiddenLayers[i]);
                }
                json["envlh"] = items;
            }
            if (PinnedHiddenLayers.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < PinnedHiddenLayers.Count; i++) {
                    items.Add(PinnedHiddenLayers[i]);
                }
                json["envlhp"] = items;
            }
            if (RewritableLayers.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < RewritableLayers.Count; i++) {
                    items.Add(RewritableLayers[i]);
                }
                json["envlsrw"] = items;
            }
            if (HiddenRewritableLayers.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < HiddenRewritableLayers.Count; i++) {
                    items.Add(HiddenRewritableLayers[i]);
                }
                json["envlhrw"] = items;
            }
            if (SavedLayers.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < SavedLayers.Count; i++) {
                    items.Add(SavedLayers[i]);
                }
                json["envlsav"] = items;
            }
            if (HiddenSavedLayers.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < HiddenSavedLayers.Count; i++) {
                    items.Add(HiddenSavedLayers[i]);
                }
                json["envlhav"] = items;
            }
            if (SckInventory.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < SckInventory.Count; i++) {
                    items.Add(SckInventory[i]);
                }
                json["scki2"] = items;
            }
            if (SckValues.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < SckValues.Count; i++) {
                    items.Add(SckValues[i]);
                }
                json["sckv2"] = items;
            }
            if (CmeEntries.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < CmeEntries.Count; i++) {
                    items.Add(CmeEntries[i]);
                }
                json["cmec"] = items;
            }
            if (NpcPool.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < NpcPool.Count; i++) {
                    items.Add(NpcPool[i]);
                }
                json["npcp"] = items;
            }
            if (IgnoredNpcs.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < IgnoredNpcs.Count; i++) {
                    items.Add(IgnoredNpcs[i]);
                }
                json["npcpi"] = items;
            }
            if (AccessoryComponents.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < AccessoryComponents.Count; i++) {
                    items.Add(AccessoryComponents[i]);
                }
                json["acomp"] = items;
            }
            if (HiddenAccessoryComponents.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < HiddenAccessoryComponents.Count; i++) {
                    items.Add(HiddenAccessoryComponents[i]);
                }
                json["hacomp"] = items;
            }
            if (AppKeyHidden.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < AppKeyHidden.Count; i++) {
                    items.Add(AppKeyHidden[i].ToString());
                }
                json["apkshe"] = items;
            }
            // Keys go out as strings of their integer value, and the loader reads them back with
            // AsInt.
            if (AppKeys.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < AppKeys.Count; i++) {
                    items.Add(AppKeys[i].ToString());
                }
                json["apks"] = items;
            }
            if (AppSpecialKeys.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < AppSpecialKeys.Count; i++) {
                    items.Add(AppSpecialKeys[i].ToString());
                }
                json["aspks"] = items;
            }
            if (AppSpecialKeySecondary.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < AppSpecialKeySecondary.Count; i++) {
                    items.Add(AppSpecialKeySecondary[i].ToString());
                }
                json["aspkss"] = items;
            }
            if (AppSpecialKeyThird.Count > 0) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < AppSpecialKeyThird.Count; i++) {
                    items.Add(AppSpecialKeyThird[i].ToString());
                }
                json["aspksk"] = items;
            }
            // Chat logs go through EventLog.ToJsonSsidHist, the counterpart of the
            // LoadJsonSsidHist used by LoadFromJson.
            chats = new SimpleJSON.JSONArray();
            for (int i = 0; i < ChatSessions.Count; i++) {
                chats.Add(ChatSessions[i].ToJsonSsidHist());
            }
            if (chats.Count > 0) {
                json["chtss"] = chats;
            }
            pinnedChats = new SimpleJSON.JSONArray();
            for (int i = 0; i < PinnedChatSessions.Count; i++) {
                pinnedChats.Add(PinnedChatSessions[i].ToJsonSsidHist());
            }
            if (pinnedChats.Count > 0) {
                json["chtssp"] = pinnedChats;
            }
            avatars = new SimpleJSON.JSONArray();
            for (int i = 0; i < Avatars.Count; i++) {
                avatars.Add(Avatars[i].ToJsonObject());
            }
            if (avatars.Count > 0) {
                json["avts"] = avatars;
            }
            snapshots = new SimpleJSON.JSONArray();
            for (int i = 0; i < AvatarSnapshots.Count; i++) {
                // Empty snapshots are left out, so they are also absent after the next load.
                if (!AvatarSnapshots[i].IsEmpty()) {
                    snapshots.Add(AvatarSnapshots[i].ToJsonObject());
                }
            }
            if (snapshots.Count > 0) {
                json["avtssnap"] = snapshots;
            }
            npcs = new SimpleJSON.JSONArray();
            for (int i = 0; i < Npcs.Count; i++) {
                npcs.Add(Npcs[i].ToJsonObject());
            }
            if (npcs.Count > 0) {
                json["anpcs"] = npcs;
            }
            // Snapshot is written only when it holds at least one key. The loader starts from an
            // empty object, so an empty one round-trips.
            if (Snapshot.Count > 0) {
                json["snap"] = Snapshot;
            }
            if (EpisodePosition > 0) {
                json["epos"] = EpisodePosition.ToString();
            }
            if (EpisodePositionVersion > 0) {
                json["eposv"] = EpisodePositionVersion.ToString();
            }
            // The cast truncates toward zero, so 0.999 is written as 99.
            if (CompletionRatio > 0f) {
                int percent = (int)(CompletionRatio * 100f);
                json["lcdp"] = percent.ToString();
            }
            // Full volume is the loader's default and is not written.
            if (MusicVolume < 1f) {
                int volume = (int)(MusicVolume * 100f);
                json["musvol"] = volume.ToString();
            }
            if (SceneIndex > 0) {
                json["sia"] = SceneIndex.ToString();
            }
            if (ShotCount > 0) {
                json["shnts"] = ShotCount.ToString();
            }
            if (ChatAttempt > 0) {
                json["chata"] = ChatAttempt.ToString();
            }
            if (ChatSetting.Length > 0) {
                json["chass"] = ChatSetting;
            }
            // Language is written only when it differs from "en". It must be non-null here because
            // Equals is called on it.
            if (!Language.Equals("en")) {
                json["dlng"] = Language;
            }
            // Stats go out only when some slot is non-zero, each through KeyedInt.ToString. The
            // loader reads each back with AsInt into a new KeyedInt, so the round trip relies on
            // that string being the plain number.
            if (!AreStatsEmpty()) {
                SimpleJSON.JSONArray items = new SimpleJSON.JSONArray();
                for (int i = 0; i < Stats.Length; i++) {
                    items.Add(Stats[i].ToString());
                }
                json["stats"] = items;
            }
            // LockState is written only when it is 0, the one value that differs from the loader's
            // default.
            if (LockState == 0) {
                json["alck"] = LockState.ToString();
            }
            // A ResetIndex of 0 or more is written; the default of -1 is not.
            if (ResetIndex >= 0) {
                json["rsind"] = ResetIndex.ToString();
            }
            if (AvatarIndex > 0) {
                json["aind"] = AvatarIndex.ToString();
            }
            if (AvatarIndexSecondary > 0) {
                json["aindas"] = AvatarIndexSecondary.ToString();
            }
            if (LoadVersion > 0) {
                json["lsv"] = LoadVersion.ToString();
            }
            if (DataVersion > 0) {
                json["dsv"] = DataVersion.ToString();
            }
            if (VideoVersion > 0) {
                json["vsv"] = VideoVersion.ToString();
            }
            if (AudioVersion > 0) {
                json["asv"] = AudioVersion.ToString();
            }
            if (TransitionVersion > 0) {
                json["trsv"] = TransitionVersion.ToString();
            }
            if (FontVersion > 0) {
                json["fsv"] = FontVersion.ToString();
            }
            if (EffectVersion > 0) {
                json["esv"] = EffectVersion.ToString();
            }
            if (AccessoryVersion > 0) {
                json["acsv"] = AccessoryVersion.ToString();
            }
            if (EmoteVersion > 0) {
                json["emsv"] = EmoteVersion.ToString();
            }
            if (MaterialVersion > 0) {
                json["msv"] = MaterialVersion.ToString();
            }
        }
        return json;
    }
    /// <summary>
    /// Adds or updates a source-to-destination pair, keeping the two lists in step. An existing
    /// source is rebound to the new destination unless keepExisting is true, in which case the call
    /// changes nothing. A new source is appended together with its destination. Only the first
    /// equal source is considered.
    /// </summary>
    public void SetMaterialMapping(string source, string destination, bool keepExisting = false) {
        for (int i = 0; i < MaterialSources.Count; i++) {
            if (MaterialSources[i].Equals(source)) {
                if (!keepExisting) {
                    MaterialDestinations[i] = destination;
                }
                return;
            }
        }
        MaterialSources.Add(source);
        MaterialDestinations.Add(destination);
    }
    /// <summary>
    /// Empties AppKeyHidden in place. ClearAppKeyHidden does the same.
    /// </summary>
    public void ClearHiddenAppKeys() {
        AppKeyHidden.Clear();
    }
    public int GetMaterialVersion() {
        return MaterialVersion;
    }
    public int ReadFontVersion() {
        return FontVersion;
    }
    /// <summary>
    /// Returns a new descriptor holding the non-empty slots of the current snapshot, which is the
    /// AvatarSnapshots entry whose Index is AvatarIndex, created if missing. Slots empty in the
    /// snapshot keep whatever a new ContentDescriptor starts with. The loop indexes the new
    /// descriptor with the snapshot's slot count, so the new descriptor's Components must be at
    /// least that long.
    /// </summary>
    public ContentDescriptor GetAvatarCopy() {
        ContentDescriptor current = GetCurrentAvatar();
        ContentDescriptor copy = new ContentDescriptor();
        for (int i = 0; i < current.Components.Length; i++) {
            if (current.Components[i].Length > 0) {
                copy.Components[i] = current.Components[i];
            }
        }
        return copy;
    }
    /// <summary>
    /// Uses the same video filter, alias step, prefix test and ordering as
    /// GetEnvironmentsWithPrefix, but over the hidden lists: HiddenLayers first, then
    /// PinnedHiddenLayers. An empty prefix returns an empty list.
    /// </summary>
    public System.Collections.Generic.List<string> GetNonVideoEnvironments(string prefix) {
        System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
        if (prefix.Length > 0) {
            for (int i = 0; i < HiddenLayers.Count; i++) {
                if (!HiddenLayers[i].Contains("layervideo")) {
                    string layer = HiddenLayers[i];
                    if (GetLoadVersion() >= 3) {
                        layer = ResolveAlias(HiddenLayers[i]);
                    }
                    if (layer.StartsWith(prefix) && !result.Contains(layer)) {
                        result.Add(layer);
                    }
                }
            }
            for (int i = 0; i < PinnedHiddenLayers.Count; i++) {
                if (!PinnedHiddenLayers[i].Contains("layervideo")) {
                    string layer = PinnedHiddenLayers[i];
                    if (GetLoadVersion() >= 3) {
                        layer = ResolveAlias(PinnedHiddenLayers[i]);
                    }
                    if (layer.StartsWith(prefix) && !result.Contains(layer)) {
                        result.Add(layer);
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Appends each name not already in NpcPool. The check sees names added earlier in the same
    /// call, so a name repeated in the input is added once.
    /// </summary>
    public void AddNpcPoolEntries(System.Collections.Generic.List<string> names) {
        for (int i = 0; i < names.Count; i++) {
            if (!HasNpcPoolEntry(names[i])) {
                NpcPool.Add(names[i]);
            }
        }
    }
    public int GetEmoteVersion() {
        return EmoteVersion;
    }
    public int GetAccessoryVersion() {
        return AccessoryVersion;
    }
    /// <summary>
    /// Appends each name not already ignored. As with AddNpcPoolEntries, repeats within the input
    /// are added once.
    /// </summary>
    public void AddIgnoredNpcs(System.Collections.Generic.List<string> names) {
        for (int i = 0; i < names.Count; i++) {
            if (!IsNpcIgnored(names[i])) {
                IgnoredNpcs.Add(names[i]);
            }
        }
    }
    /// <summary>
    /// Returns the live list, so changes the caller makes alter the profile and what ToJson writes.
    /// </summary>
    public System.Collections.Generic.List<string> GetCmeEntries() {
        return CmeEntries;
    }
    /// <summary>
    /// The current avatar comes from AvatarSnapshots, not Avatars. It is the snapshot whose Index
    /// equals AvatarIndex, created on first use. GetDefaultAvatar returns the Avatars entry with
    /// the same Index, so the two are separate descriptors.
    /// </summary>
    public ContentDescriptor GetCurrentAvatar() {
        return GetOrAddAvatarSnapshot(AvatarIndex);
    }
    /// <summary>
    /// Keeps HiddenAccessoryComponents free of duplicates while it is filled through here. No key
    /// is recorded alongside it.
    /// </summary>
    public void AddHiddenAccessoryIfAbsent(string name) {
        for (int i = 0; i < HiddenAccessoryComponents.Count; i++) {
            if (HiddenAccessoryComponents[i].Equals(name)) {
                return;
            }
        }
        HiddenAccessoryComponents.Add(name);
    }
    /// <summary>
    /// The chat text setters accept any string, including null. ToJson reads Length on each of
    /// these fields, so a null must be replaced before saving.
    /// </summary>
    public void SetChatMeta(string value = "") {
        ChatMeta = value;
    }
    public ContentDescriptor GetDefaultAvatar() {
        return GetOrAddAvatar(AvatarIndex);
    }
    public void ApplyVideoVersion(int version) {
        VideoVersion = version;
    }
    public int GetEmoteVersionValue() {
        return EmoteVersion;
    }
    public void SetDataVersion(int version) {
        DataVersion = version;
    }
    /// <summary>
    /// Returns the first NPC descriptor whose Identifier equals the argument, or null.
    /// SetAvatarOutfit uses that null to decide whether to create one.
    /// </summary>
    public ContentDescriptor FindNpcEntry(string identifier) {
        for (int i = 0; i < Npcs.Count; i++) {
            if (Npcs[i].Identifier.Equals(identifier)) {
                return Npcs[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Searches by the Index field and appends a new descriptor with that Index when none matches,
    /// so the call always returns an avatar and grows Avatars on a miss. GetAvatarAt works by list
    /// position instead.
    /// </summary>
    public ContentDescriptor GetOrAddAvatar(int index) {
        ContentDescriptor avatar;
        for (int i = 0; i < Avatars.Count; i++) {
            if (Avatars[i].Index == index) {
                return Avatars[i];
            }
        }
        avatar = new ContentDescriptor();
        avatar.Index = index;
        Avatars.Add(avatar);
        return avatar;
    }
    /// <summary>
    /// Removes every entry with that name, together with the key at the same index in AppKeys.
    /// After each removal the scan starts over, because RemoveAt shifts later items. The do-while
    /// ends after a full pass finds no match.
    /// </summary>
    public void RemoveAccessory(string name) {
        bool done;
        do {
            done = true;
            for (int i = 0; i < AccessoryComponents.Count; i++) {
                if (AccessoryComponents[i].Equals(name)) {
                    AccessoryComponents.RemoveAt(i);
                    AppKeys.RemoveAt(i);
                    done = false;
                    break;
                }
            }
        } while (!done);
    }
    public void SetFontVersion(int version) {
        FontVersion = version;
    }
    public void ClearIgnoredNpcs() {
        IgnoredNpcs.Clear();
    }
    public int GetTransitionVersion() {
        return TransitionVersion;
    }
    /// <summary>
    /// True when some accessory registered under keyId has its name in any slot of any avatar or
    /// avatar snapshot. Every index carrying that key is checked, null slots are skipped, and NPC
    /// descriptors are not examined. For example, with AppKeys [7, 9], AccessoryComponents ["hat",
    /// "scarf"] and "scarf" in an avatar's slot 4, IsAccessoryInUse(9) is true, while
    /// IsAccessoryInUse(7) is true only if "hat" appears in some slot.
    /// </summary>
    public bool IsAccessoryInUse(int keyId) {
        for (int i = 0; i < AppKeys.Count; i++) {
            if (AppKeys[i] == keyId) {
                for (int j = 0; j < Avatars.Count; j++) {
                    for (int slot = 0; slot < Avatars[j].Components.Length; slot++) {
                        if (Avatars[j].Components[slot] != null && AccessoryComponents[i] != null && Avatars[j].Components[slot].Equals(AccessoryComponents[i])) {
                            return true;
                        }
                    }
                }
                for (int j = 0; j < AvatarSnapshots.Count; j++) {
                    for (int slot = 0; slot < AvatarSnapshots[j].Components.Length; slot++) {
                        if (AvatarSnapshots[j].Components[slot] != null && AccessoryComponents[i] != null && AvatarSnapshots[j].Components[slot].Equals(AccessoryComponents[i])) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    public void ApplyDataVersion(int version) {
        DataVersion = version;
    }
    /// <summary>
    /// Removes from NpcPool every occurrence of each listed name. A pass removes at most one copy
    /// per name, and passes repeat until one removes nothing, so duplicates in the pool all go.
    /// Names not in the pool are passed over.
    /// </summary>
    public void PruneNpcPool(System.Collections.Generic.List<string> names) {
        bool done;
        do {
            done = true;
            for (int i = 0; i < names.Count; i++) {
                if (HasNpcPoolEntry(names[i])) {
                    for (int j = 0; j < NpcPool.Count; j++) {
                        if (NpcPool[j].Equals(names[i])) {
                            NpcPool.RemoveAt(j);
                            done = false;
                            break;
                        }
                    }
                }
            }
        } while (!done);
    }
    /// <summary>
    /// Works like RemoveAccessory but matches by key, so every accessory registered under keyId
    /// goes, along with the name at the same index.
    /// </summary>
    public void RemoveAccessoryById(int keyId) {
        bool done;
        do {
            done = true;
            for (int i = 0; i < AppKeys.Count; i++) {
                if (AppKeys[i] == keyId) {
                    AppKeys.RemoveAt(i);
                    AccessoryComponents.RemoveAt(i);
                    done = false;
                    break;
                }
            }
        } while (!done);
    }
    public void SetChatMetadata(string value = "") {
        ChatMetadata = value;
    }
    /// <summary>
    /// Returns LoadVersion, as GetLoadVersion does.
    /// </summary>
    public int GetSaveVersion() {
        return LoadVersion;
    }
    /// <summary>
    /// Packs Environment, EpisodePosition and Ambience into one "+"-joined string that
    /// ParseEnvironmentSummary splits back. For example, "forest", 12 and "rain" give
    /// "forest+12+rain".
    /// </summary>
    public void BuildEnvironmentSummary() {
        EnvironmentSummary = Environment + "+" + EpisodePosition.ToString() + "+" + Ambience;
    }
    /// <summary>
    /// Clears scene-level state: the text fields, the unpinned visible and hidden layers, Snapshot,
    /// inventory, NPC descriptors and the ignore list, entries, effects, unpinned chat logs,
    /// counters and most version numbers. It keeps Index, stats, LockState, Language, ShotCount,
    /// the avatar indices, every list CopyFrom carries, the event lists, avatar snapshots,
    /// FontVersion, EffectVersion and EmoteVersion. Lists are replaced with new ones, so references
    /// taken earlier keep the old contents.
    /// </summary>
    public void ResetProfile() {
        InkName = "";
        PointOfView = "";
        Environment = "";
        EnvironmentSummary = "";
        Ambience = "";
        Music = "";
        ChatMetadata = "";
        ChatMetaOther = "";
        ChatOpening = "";
        ChatMeta = "";
        EnvironmentLayers = new System.Collections.Generic.List<string>();
        HiddenLayers = new System.Collections.Generic.List<string>();
        Snapshot = new SimpleJSON.JSONObject();
        SckInventory = new System.Collections.Generic.List<string>();
        SckValues = new System.Collections.Generic.List<string>();
        EpisodePosition = 0;
        EpisodePositionVersion = 0;
        CompletionRatio = 0f;
        MusicVolume = 1f;
        SceneIndex = 0;
        LoadVersion = 0;
        DataVersion = 0;
        VideoVersion = 0;
        AudioVersion = 0;
        TransitionVersion = 0;
        MaterialVersion = 0;
        AccessoryVersion = 0;
        Npcs = new System.Collections.Generic.List<ContentDescriptor>();
        IgnoredNpcs = new System.Collections.Generic.List<string>();
        CmeEntries = new System.Collections.Generic.List<string>();
        VisualEffects = new System.Collections.Generic.List<string>();
        ResetIndex = -1;
        ChatAttempt = 0;
        ChatSetting = "";
        ChatSessions = new System.Collections.Generic.List<EventLog>();
    }
    public void SetEmoteVersion(int version) {
        EmoteVersion = version;
    }
    public void ApplyAccessoryVersion(int version) {
        AccessoryVersion = version;
    }
    /// <summary>
    /// Searches AvatarSnapshots by the Index field and appends a new snapshot with that Index on a
    /// miss. GetCurrentAvatar, RestoreAvatar and CommitAvatar all reach snapshots through here.
    /// </summary>
    public ContentDescriptor GetOrAddAvatarSnapshot(int index) {
        ContentDescriptor snapshot;
        for (int i = 0; i < AvatarSnapshots.Count; i++) {
            if (AvatarSnapshots[i].Index == index) {
                return AvatarSnapshots[i];
            }
        }
        snapshot = new ContentDescriptor();
        snapshot.Index = index;
        AvatarSnapshots.Add(snapshot);
        return snapshot;
    }
    /// <summary>
    /// Makes the target avatar's body and face match the source's numbered variant while keeping
    /// the rest of the target's strings. Both avatars are found or created by Index, and the target
    /// is returned after being changed in place.
    /// </summary>
    public ContentDescriptor MergeAvatarBodyFace(int sourceIndex, int targetIndex) {
        ContentDescriptor source = GetOrAddAvatar(sourceIndex);
        ContentDescriptor target = GetOrAddAvatar(targetIndex);
        // An empty or null target body or face first takes the source's value. The digit swap
        // below then replaces a number with itself and changes nothing.
        if (target.Components[0] == null || target.Components[0].Length == 0) {
            target.Components[0] = source.Components[0];
        }
        if (target.Components[3] == null || target.Components[3].Length == 0) {
            target.Components[3] = source.Components[3];
        }
        // Finds the first digit from 0 to 8 for which the source body contains "body" plus that
        // digit. It then finds the first such digit in the target body and replaces every matching
        // "body" plus digit in the target with the source's digit. For example, source "f_body3_x"
        // and target "m_body1_y" give "m_body3_y". A target with no "body0" to "body8" is left as
        // is. The face loop below follows the same steps with "face".
        for (int i = 0; i < 9; i++) {
            if (source.Components[0].Contains("body" + i.ToString())) {
                for (int j = 0; j < 9; j++) {
                    if (target.Components[0].Contains("body" + j.ToString())) {
                        target.Components[0] = target.Components[0].Replace("body" + j.ToString(), "body" + i.ToString());
                        break;
                    }
                }
                break;
            }
        }
        for (int i = 0; i < 9; i++) {
            if (source.Components[3].Contains("face" + i.ToString())) {
                for (int j = 0; j < 9; j++) {
                    if (target.Components[3].Contains("face" + j.ToString())) {
                        target.Components[3] = target.Components[3].Replace("face" + j.ToString(), "face" + i.ToString());
                        break;
                    }
                }
                break;
            }
        }
        return target;
    }
    /// <summary>
    /// Passes value to KeyedInt.AddAndStore on the slot for kind. The cast kind must be below 7, as
    /// there is no range check here, unlike GetStat.
    /// </summary>
    public void SetStat(StatKind kind, int value, string reason) {
        Stats[(int)kind].AddAndStore(value);
    }
    /// <summary>
    /// Gives the NPC descriptor with this identifier a full outfit built on the default avatar. The
    /// descriptor is found by Identifier or created and appended to Npcs. Body and face always come
    /// from the default avatar. Hair, clothes, trinket and overlay take the argument when non-empty
    /// and the default avatar's slot otherwise. For example, clothes "coat" alone, over a default
    /// of [b, h, c, f, t, o], yields [b, h, coat, f, t, o].
    /// </summary>
    public void SetAvatarOutfit(string identifier, string clothes = "", string hair = "", string trinket = "", string overlay = "") {
        ContentDescriptor avatar = GetDefaultAvatar();
        ContentDescriptor npc = FindNpcEntry(identifier);
        if (npc == null) {
            npc = new ContentDescriptor();
            Npcs.Add(npc);
        }
        // The slots are replaced rather than edited, so an existing NPC entry keeps nothing of its
        // earlier outfit.
        npc.Components = new string[]{"", "", "", "", "", ""};
        npc.Identifier = identifier;
        if (hair != null && hair.Length > 0) {
            npc.Components[1] = hair;
        } else {
            npc.Components[1] = avatar.Components[1];
        }
        npc.Components[0] = avatar.Components[0];
        if (clothes != null && clothes.Length > 0) {
            npc.Components[2] = clothes;
        } else {
            npc.Components[2] = avatar.Components[2];
        }
        npc.Components[3] = avatar.Components[3];
        if (trinket != null && trinket.Length > 0) {
            npc.Components[4] = trinket;
        } else {
            npc.Components[4] = avatar.Components[4];
        }
        if (overlay != null && overlay.Length > 0) {
            npc.Components[5] = overlay;
            return;
        }
        npc.Components[5] = avatar.Components[5];
    }
    public void SetChatOpening(string value = "") {
        ChatOpening = value;
    }
    /// <summary>
    /// This is the LoadVersion 2 path of ToggleEnvironment. After the video guard, it removes the
    /// name from both visible lists, EnvironmentLayers and PinnedEnvironmentLayers, first match in
    /// each. It then records the name once in HiddenLayers when unpinned, or in PinnedHiddenLayers
    /// when pinned. Unlike UpdateEnvironmentLayer it never stops after a removal, so a shown layer
    /// always ends up hidden.
    /// </summary>
    public void SetEnvironmentLayer(string name, bool pinned = false) {
        if (VideoVersion < 2 && name.Contains("layervideo") && !name.EndsWith("loop")) {
            return;
        }
        if (!pinned) {
            for (int i = 0; i < EnvironmentLayers.Count; i++) {
                if (EnvironmentLayers[i].Equals(name)) {
                    EnvironmentLayers.RemoveAt(i);
                    break;
                }
            }
            for (int i = 0; i < PinnedEnvironmentLayers.Count; i++) {
                if (PinnedEnvironmentLayers[i].Equals(name)) {
                    PinnedEnvironmentLayers.RemoveAt(i);
                    break;
                }
            }
            for (int i = 0; i < HiddenLayers.Count; i++) {
                if (HiddenLayers[i].Equals(name)) {
                    return;
                }
            }
            HiddenLayers.Add(name);
            return;
        }
        for (int i = 0; i < PinnedEnvironmentLayers.Count; i++) {
            if (PinnedEnvironmentLayers[i].Equals(name)) {
                PinnedEnvironmentLayers.RemoveAt(i);
                break;
            }
        }
        for (int i = 0; i < EnvironmentLayers.Count; i++) {
            if (EnvironmentLayers[i].Equals(name)) {
                EnvironmentLayers.RemoveAt(i);
                break;
            }
        }
        for (int i = 0; i < PinnedHiddenLayers.Count; i++) {
            if (PinnedHiddenLayers[i].Equals(name)) {
                return;
            }
        }
        PinnedHiddenLayers.Add(name);
    }
    public void ResetEventValues() {
        EventVariables = new System.Collections.Generic.List<string>();
        EventValues = new System.Collections.Generic.List<string>();
    }
    public int GetFontVersionNumber() {
        return FontVersion;
    }
    public void SetEffectVersion(int version) {
        EffectVersion = version;
    }
    /// <summary>
    /// Looks for a log with this tag in the unpinned list, then the pinned list, and returns the
    /// first match whatever pinned says. Only a newly created log is placed according to pinned.
    /// For example, a pinned log tagged "x" is returned by GetOrAddChat("x", false) rather than a
    /// new unpinned one.
    /// </summary>
    public EventLog GetOrAddChat(string tag, bool pinned = false) {
        EventLog session;
        for (int i = 0; i < ChatSessions.Count; i++) {
            if (ChatSessions[i].Tag.Equals(tag)) {
                return ChatSessions[i];
            }
        }
        for (int i = 0; i < PinnedChatSessions.Count; i++) {
            if (PinnedChatSessions[i].Tag.Equals(tag)) {
                return PinnedChatSessions[i];
            }
        }
        session = new EventLog();
        session.Tag = tag;
        if (!pinned) {
            ChatSessions.Add(session);
        } else {
            PinnedChatSessions.Add(session);
        }
        return session;
    }
    public int GetDataVersion() {
        return DataVersion;
    }
    /// <summary>
    /// Registers a triple across the three special-key lists at one shared index. An existing key
    /// keeps its earlier secondary and third values. RemoveAppKeys takes all three out together.
    /// </summary>
    public void AddAppKeys(int key, int secondary, int third) {
        for (int i = 0; i < AppSpecialKeys.Count; i++) {
            if (AppSpecialKeys[i] == key) {
                return;
            }
        }
        AppSpecialKeys.Add(key);
        AppSpecialKeySecondary.Add(secondary);
        AppSpecialKeyThird.Add(third);
    }
    public int GetAvatarCount() {
        return Avatars.Count;
    }
    public int GetNpcAvatarCount() {
        return Npcs.Count;
    }
    /// <summary>
    /// This is positional access with no range check, so index must be below GetNpcAvatarCount.
    /// </summary>
    public ContentDescriptor GetNpcAvatarAt(int index) {
        return Npcs[index];
    }
    /// <summary>
    /// With LoadVersion 2 or more, this always hides the layer through SetEnvironmentLayer; older
    /// profiles use the three-way UpdateEnvironmentLayer. For example, "fog" in EnvironmentLayers
    /// moves to HiddenLayers under LoadVersion 2. Under LoadVersion 1 it is only removed from
    /// EnvironmentLayers and added nowhere.
    /// </summary>
    public void ToggleEnvironment(string name, bool pinned = false) {
        if (LoadVersion >= 2) {
            SetEnvironmentLayer(name, pinned);
            return;
        }
        UpdateEnvironmentLayer(name, pinned);
    }
    public void SetChatMetaOther(string value = "") {
        ChatMetaOther = value;
    }
    /// <summary>
    /// Appends with no duplicate check, so entries keep call order and repeats.
    /// </summary>
    public void AddCmeEntry(string entry) {
        CmeEntries.Add(entry);
    }
    /// <summary>
    /// Resets the current snapshot (the AvatarSnapshots entry for AvatarIndex) to six empty slots,
    /// then refills only the flagged slots from the default avatar. These are the same steps
    /// RestoreAvatar applies to any snapshot, but Percent is left untouched.
    /// </summary>
    public void ClearAvatarSlots(bool copyHair, bool copyBody, bool copyClothes, bool copyFace, bool copyTrinket, bool copyOverlay) {
        ContentDescriptor current = GetCurrentAvatar();
        ContentDescriptor avatar = GetDefaultAvatar();
        current.Components = new string[]{"", "", "", "", "", ""};
        if (copyHair) {
            current.Components[1] = avatar.Components[1];
        }
        if (copyBody) {
            current.Components[0] = avatar.Components[0];
        }
        if (copyClothes) {
            current.Components[2] = avatar.Components[2];
        }
        if (copyFace) {
            current.Components[3] = avatar.Components[3];
        }
        if (copyTrinket) {
            current.Components[4] = avatar.Components[4];
        }
        if (copyOverlay) {
            current.Components[5] = avatar.Components[5];
        }
    }
    /// <summary>
    /// Exact-match search used by AddNpcPoolEntries and PruneNpcPool.
    /// </summary>
    public bool HasNpcPoolEntry(string name) {
        for (int i = 0; i < NpcPool.Count; i++) {
            if (NpcPool[i].Equals(name)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Mirrors ToggleRewritableLayer as the hide half. A name in RewritableLayers is removed from
    /// it, first match only; otherwise the name is added once to HiddenRewritableLayers. The video
    /// guard applies first.
    /// </summary>
    public void ToggleRewritableLayerEntry(string name) {
        if (VideoVersion < 2 && name.Contains("layervideo") && !name.EndsWith("loop")) {
            return;
        }
        for (int i = 0; i < RewritableLayers.Count; i++) {
            if (RewritableLayers[i].Equals(name)) {
                RewritableLayers.RemoveAt(i);
                return;
            }
        }
        for (int i = 0; i < HiddenRewritableLayers.Count; i++) {
            if (HiddenRewritableLayers[i].Equals(name)) {
                return;
            }
        }
        HiddenRewritableLayers.Add(name);
    }
    /// <summary>
    /// This is the pre-LoadVersion-2 show path used by AddEnvironmentLayer, without the video
    /// guard. A name in the hidden list for its pinned state is only removed from there. Otherwise
    /// it is added to the matching visible list unless already present. Unpinned names use
    /// HiddenLayers and EnvironmentLayers; pinned names use PinnedHiddenLayers and
    /// PinnedEnvironmentLayers.
    /// </summary>
    public void ToggleNpcEnvironment(string name, bool pinned = false) {
        if (!pinned) {
            for (int i = 0; i < HiddenLayers.Count; i++) {
                if (HiddenLayers[i].Equals(name)) {
                    HiddenLayers.RemoveAt(i);
                    return;
                }
            }
            for (int i = 0; i < EnvironmentLayers.Count; i++) {
                if (EnvironmentLayers[i].Equals(name)) {
                    return;
                }
            }
            EnvironmentLayers.Add(name);
            return;
        }
        for (int i = 0; i < PinnedHiddenLayers.Count; i++) {
            if (PinnedHiddenLayers[i].Equals(name)) {
                PinnedHiddenLayers.RemoveAt(i);
                return;
            }
        }
        for (int i = 0; i < PinnedEnvironmentLayers.Count; i++) {
            if (PinnedEnvironmentLayers[i].Equals(name)) {
                return;
            }
        }
        PinnedEnvironmentLayers.Add(name);
    }
    /// <summary>
    /// Removes only the first equal entry. When the list is filled through
    /// AddHiddenAccessoryIfAbsent, that is the only one. DeleteHiddenAccessory does the same.
    /// </summary>
    public void RemoveHiddenAccessory(string name) {
        for (int i = 0; i < HiddenAccessoryComponents.Count; i++) {
            if (HiddenAccessoryComponents[i].Equals(name)) {
                HiddenAccessoryComponents.RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// List.Remove drops only the first equal entry and does nothing when the name is absent.
    /// </summary>
    public void RemoveVisualEffect(string name) {
        VisualEffects.Remove(name);
    }
    /// <summary>
    /// This is the LoadVersion 2 show path used by AddEnvironmentLayer. After the video guard, it
    /// removes the name from the hidden list for its pinned state, then adds it to the matching
    /// visible list unless already there. A hidden layer is therefore both un-hidden and shown in
    /// one call. The lists of the other pinned state are not touched.
    /// </summary>
    public void ApplyEnvironmentLayer(string name, bool pinned = false) {
        if (VideoVersion < 2 && name.Contains("layervideo") && !name.EndsWith("loop")) {
            return;
        }
        if (!pinned) {
            for (int i = 0; i < HiddenLayers.Count; i++) {
                if (HiddenLayers[i].Equals(name)) {
                    HiddenLayers.RemoveAt(i);
                    break;
                }
            }
            for (int i = 0; i < EnvironmentLayers.Count; i++) {
                if (EnvironmentLayers[i].Equals(name)) {
                    return;
                }
            }
            EnvironmentLayers.Add(name);
            return;
        }
        for (int i = 0; i < PinnedHiddenLayers.Count; i++) {
            if (PinnedHiddenLayers[i].Equals(name)) {
                PinnedHiddenLayers.RemoveAt(i);
                break;
            }
        }
        for (int i = 0; i < PinnedEnvironmentLayers.Count; i++) {
            if (PinnedEnvironmentLayers[i].Equals(name)) {
                return;
            }
        }
        PinnedEnvironmentLayers.Add(name);
    }
    public void ForceVideoVersion(int version) {
        VideoVersion = version;
    }
    public void SetChatOpeningValue(string value = "") {
        ChatOpening = value;
    }
    /// <summary>
    /// A negative Index marks a profile with no saved content: ToJson then writes only "ind" and
    /// LoadFromJson reads nothing else. CopyFromSnapshot takes this value from the tracker.
    /// </summary>
    public int Index = -1;
    /// <summary>
    /// InkName and the four chat text fields are encoded with AppUtilities.EncodeBase64Text when
    /// saved; the scene fields between them are stored as plain strings. ToJson reads Length on
    /// each, so all must be non-null when saving. The loader replaces null with "".
    /// </summary>
    public string InkName = "";
    public string PointOfView = "";
    public string Environment = "";
    public string EnvironmentSummary = "";
    public string Ambience = "";
    public string Music = "";
    public string ChatOpening = "";
    public string ChatMeta = "";
    public string ChatMetadata = "";
    public string ChatMetaOther = "";
    /// <summary>
    /// Layer names are tracked as visible and hidden pairs, each split by pinned state:
    /// EnvironmentLayers with HiddenLayers, and PinnedEnvironmentLayers with PinnedHiddenLayers.
    /// The setter family moves names between a visible list and its hidden partner. CopyFrom and a
    /// non-full CopyFromSnapshot keep the pinned pair, while the unpinned pair is reset with the
    /// scene.
    /// </summary>
    public System.Collections.Generic.List<string> EnvironmentLayers = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> HiddenLayers = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> PinnedEnvironmentLayers = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> PinnedHiddenLayers = new System.Collections.Generic.List<string>();
    /// <summary>
    /// The rewritable and saved pairs follow the same visible and hidden idea through their toggle
    /// methods. They are not read by the prefix queries and persist like the pinned pair.
    /// </summary>
    public System.Collections.Generic.List<string> RewritableLayers = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> HiddenRewritableLayers = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> SavedLayers = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> HiddenSavedLayers = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Index-aligned with AppKeys: entry i of each list describes one registered accessory.
    /// HiddenAccessoryComponents on the next line has no key list of its own.
    /// </summary>
    public System.Collections.Generic.List<string> AccessoryComponents = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> HiddenAccessoryComponents = new System.Collections.Generic.List<string>();
    /// <summary>
    /// A separate set of key numbers, kept free of duplicates by AddAppKeyHidden and not aligned
    /// with any other list.
    /// </summary>
    public System.Collections.Generic.List<int> AppKeyHidden = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> AppKeys = new System.Collections.Generic.List<int>();
    /// <summary>
    /// AppSpecialKeys, AppSpecialKeySecondary and AppSpecialKeyThird form index-aligned triples,
    /// added by AddAppKeys and removed together by RemoveAppKeys.
    /// </summary>
    public System.Collections.Generic.List<int> AppSpecialKeys = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> AppSpecialKeySecondary = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> AppSpecialKeyThird = new System.Collections.Generic.List<int>();
    public SimpleJSON.JSONObject Snapshot = new SimpleJSON.JSONObject();
    public float MusicVolume = 1f;
    public string ChatSetting = "";
    public string Language = "en";
    public int LockState = 1;
    public int ResetIndex = -1;
    /// <summary>
    /// SckInventory and SckValues are index-aligned name and value lists, accessed through
    /// GetSckValue and SetSckValue.
    /// </summary>
    public System.Collections.Generic.List<string> SckInventory = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> SckValues = new System.Collections.Generic.List<string>();
    /// <summary>
    /// NPC descriptors matched by their Identifier field and written through SetAvatarOutfit.
    /// </summary>
    private System.Collections.Generic.List<ContentDescriptor> Npcs = new System.Collections.Generic.List<ContentDescriptor>();
    public System.Collections.Generic.List<string> VisualEffects = new System.Collections.Generic.List<string>();
    /// <summary>
    /// EventVariables and EventValues are index-aligned. SetEventValue keeps them in step, and
    /// empty values are never stored through it.
    /// </summary>
    public System.Collections.Generic.List<string> EventVariables = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> EventValues = new System.Collections.Generic.List<string>();
    /// <summary>
    /// MaterialSources and MaterialDestinations are index-aligned. Entry i maps one source name to
    /// its destination for the alias resolvers.
    /// </summary>
    public System.Collections.Generic.List<string> MaterialSources = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> MaterialDestinations = new System.Collections.Generic.List<string>();
    /// <summary>
    /// NpcPool is read through FilterNpcPool, which leaves out names in IgnoredNpcs.
    /// </summary>
    private System.Collections.Generic.List<string> NpcPool = new System.Collections.Generic.List<string>();
    private System.Collections.Generic.List<string> IgnoredNpcs = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Unpinned logs are reset with the scene. Pinned logs survive until a full reset and are
    /// carried by CopyFrom.
    /// </summary>
    private System.Collections.Generic.List<EventLog> ChatSessions = new System.Collections.Generic.List<EventLog>();
    private System.Collections.Generic.List<EventLog> PinnedChatSessions = new System.Collections.Generic.List<EventLog>();
    /// <summary>
    /// Avatars and AvatarSnapshots are matched by their Index field through the GetOrAdd lookups.
    /// The positional getters GetAvatarAt and GetAvatarSnapshot index them by list position
    /// instead.
    /// </summary>
    private System.Collections.Generic.List<ContentDescriptor> Avatars = new System.Collections.Generic.List<ContentDescriptor>();
    private System.Collections.Generic.List<ContentDescriptor> AvatarSnapshots = new System.Collections.Generic.List<ContentDescriptor>();
    private System.Collections.Generic.List<string> CmeEntries = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Scratch list reused by FilterNpcPool. Its contents are valid only until the next call.
    /// </summary>
    private System.Collections.Generic.List<string> FilteredNpcPool = new System.Collections.Generic.List<string>();
    /// <summary>
    /// InitStats runs here because AreStatsEmpty, ToJson and SetStat index Stats without a null
    /// check.
    /// </summary>
    public PlayerProfile() {
        InitStats();
    }
    /// <summary>
    /// This is the pre-LoadVersion-2 hide path used by ToggleEnvironment, a toggle that stops at
    /// the first change. For an unpinned name: a shown name is removed and nothing else happens; an
    /// already-hidden name changes nothing; a shown pinned name loses its pinned entry; only a name
    /// found nowhere is added to HiddenLayers. Pinned names run the same steps with the pinned
    /// lists first and EnvironmentLayers last, ending in PinnedHiddenLayers.
    /// </summary>
    public void UpdateEnvironmentLayer(string name, bool pinned = false) {
        if (!pinned) {
            for (int i = 0; i < EnvironmentLayers.Count; i++) {
                if (EnvironmentLayers[i].Equals(name)) {
                    EnvironmentLayers.RemoveAt(i);
                    return;
                }
            }
            for (int i = 0; i < HiddenLayers.Count; i++) {
                if (HiddenLayers[i].Equals(name)) {
                    return;
                }
            }
            for (int i = 0; i < PinnedEnvironmentLayers.Count; i++) {
                if (PinnedEnvironmentLayers[i].Equals(name)) {
                    PinnedEnvironmentLayers.RemoveAt(i);
                    return;
                }
            }
            HiddenLayers.Add(name);
            return;
        }
        for (int i = 0; i < PinnedEnvironmentLayers.Count; i++) {
            if (PinnedEnvironmentLayers[i].Equals(name)) {
                PinnedEnvironmentLayers.RemoveAt(i);
                return;
            }
        }
        for (int i = 0; i < PinnedHiddenLayers.Count; i++) {
            if (PinnedHiddenLayers[i].Equals(name)) {
                return;
            }
        }
        for (int i = 0; i < EnvironmentLayers.Count; i++) {
            if (EnvironmentLayers[i].Equals(name)) {
                EnvironmentLayers.RemoveAt(i);
                return;
            }
        }
        PinnedHiddenLayers.Add(name);
    }
    /// <summary>
    /// Sets, updates or deletes a variable while keeping EventVariables and EventValues aligned. An
    /// existing variable gets the new value, or is removed with its value when the new value is
    /// null or empty. A new variable is appended only with a non-empty value. For example,
    /// SetEventValue("door", "") on an absent name changes nothing.
    /// </summary>
    public void SetEventValue(string variable, string value) {
        for (int i = 0; i < EventVariables.Count; i++) {
            if (EventVariables[i].Equals(variable)) {
                if (value == null || value.Length == 0) {
                    EventVariables.RemoveAt(i);
                    EventValues.RemoveAt(i);
                    return;
                }
                EventValues[i] = value;
                return;
            }
        }
        if (value != null && value.Length > 0) {
            EventVariables.Add(variable);
            EventValues.Add(value);
        }
    }
    public void SetAudioVersion(int version) {
        AudioVersion = version;
    }
    /// <summary>
    /// Applies a snapshot to the default avatar. Each non-empty slot of the snapshot found or
    /// created by snapshotIndex overwrites the same slot of the default avatar; empty slots leave
    /// it alone.
    /// </summary>
    public void CommitAvatar(int snapshotIndex) {
        ContentDescriptor snapshot = GetOrAddAvatarSnapshot(snapshotIndex);
        ContentDescriptor avatar = GetDefaultAvatar();
        for (int i = 0; i < snapshot.Components.Length; i++) {
            if (snapshot.Components[i].Length > 0) {
                avatar.Components[i] = snapshot.Components[i];
            }
        }
        // Only a snapshot with Percent 0 is blanked after applying. Any other Percent keeps its
        // slots, and ToJson keeps saving it while it has content.
        if (snapshot.Percent == 0) {
            snapshot.Components = new string[]{"", "", "", "", "", ""};
        }
    }
    /// <summary>
    /// Mirrors ToggleSavedLayer as the show half. A name in HiddenSavedLayers is only removed from
    /// it; otherwise the name is added once to SavedLayers. The video guard applies first.
    /// </summary>
    public void ToggleHiddenSavedLayer(string name) {
        if (VideoVersion < 2 && name.Contains("layervideo") && !name.EndsWith("loop")) {
            return;
        }
        for (int i = 0; i < HiddenSavedLayers.Count; i++) {
            if (HiddenSavedLayers[i].Equals(name)) {
                HiddenSavedLayers.RemoveAt(i);
                return;
            }
        }
        for (int i = 0; i < SavedLayers.Count; i++) {
            if (SavedLayers[i].Equals(name)) {
                return;
            }
        }
        SavedLayers.Add(name);
    }
    /// <summary>
    /// Folds the current snapshot into the default avatar, as CommitAvatar does for the AvatarIndex
    /// snapshot, but blanks the snapshot unconditionally, without the Percent check.
    /// </summary>
    public void ClearActiveAvatar() {
        ContentDescriptor current = GetCurrentAvatar();
        ContentDescriptor avatar = GetDefaultAvatar();
        for (int i = 0; i < current.Components.Length; i++) {
            if (current.Components[i].Length > 0) {
                avatar.Components[i] = current.Components[i];
            }
        }
        current.Components = new string[]{"", "", "", "", "", ""};
    }
    /// <summary>
    /// This is positional, like GetAvatarSnapshot. An index at or past Count appends a new avatar
    /// with that Index at the end, whose list position may differ from the argument.
    /// </summary>
    public ContentDescriptor GetAvatarAt(int index) {
        if (index < Avatars.Count) {
            return Avatars[index];
        }
        ContentDescriptor avatar = new ContentDescriptor();
        avatar.Index = index;
        Avatars.Add(avatar);
        return avatar;
    }
    /// <summary>
    /// This is the MaterialVersion 2 resolver. Avatar-slot aliases come first, then mapping chains
    /// on the whole name, then mapping chains on the part before the first "+". The alias itself is
    /// returned when nothing applies.
    /// </summary>
    private string ResolveAliasExtended(string alias) {
        try {
            // Avatar-slot aliases, in either prefix order, resolve to the matching slot of the
            // default avatar reached through Account.Current.GetActiveStory2(-1).Data, which need
            // not be this instance. Matching is by prefix, so "CLIENT.AVATAR.HAIR2" also resolves
            // to the hair slot.
            if (alias.StartsWith("CLIENT.AVATAR.CLOTHES")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[2];
            }
            if (alias.StartsWith("CLIENT.AVATAR.TRINKET")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[4];
            }
            if (alias.StartsWith("CLIENT.AVATAR.HAIR")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[1];
            }
            if (alias.StartsWith("CLIENT.AVATAR.FACE")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[3];
            }
            if (alias.StartsWith("CLIENT.AVATAR.BODY")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[0];
            }
            if (alias.StartsWith("CLIENT.AVATAR.OVERLAY")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[5];
            }
            if (alias.StartsWith("AVATAR.CLIENT.CLOTHES")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[2];
            }
            if (alias.StartsWith("AVATAR.CLIENT.TRINKET")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[4];
            }
            if (alias.StartsWith("AVATAR.CLIENT.HAIR")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[1];
            }
            if (alias.StartsWith("AVATAR.CLIENT.FACE")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[3];
            }
            if (alias.StartsWith("AVATAR.CLIENT.BODY")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[0];
            }
            if (alias.StartsWith("AVATAR.CLIENT.OVERLAY")) {
                return Account.Current.GetActiveStory2(-1).Data.GetDefaultAvatar().Components[5];
            }
            // Follows the mapping for up to five hops, taking the first matching source on each
            // hop, so chains resolve in any list order. For example, mappings a to b and b to c
            // turn "a" into "c". A cycle stops after five hops: a to b and b to a turn "a" into
            // "b".
            bool found = false;
            int passes = 5;
            string current = alias;
            while (passes > 0) {
                passes--;
                for (int i = 0; i < MaterialSources.Count; i++) {
                    if (MaterialSources[i].Equals(current)) {
                        current = MaterialDestinations[i];
                        found = true;
                        break;
                    }
                }
            }
            if (found) {
                return current;
            }
            // With no mapping for the whole name, the part before the first "+" is tried the same
            // way, so "hat+v2" resolves through a mapping for "hat". If that fails too, the
            // original alias, suffix included, is returned.
            if (alias.Contains("+")) {
                found = false;
                passes = 5;
                current = alias.Substring(0, alias.IndexOf("+"));
                while (passes > 0) {
                    passes--;
                    for (int i = 0; i < MaterialSources.Count; i++) {
                        if (MaterialSources[i].Equals(current)) {
                            current = MaterialDestinations[i];
                            found = true;
                            break;
                        }
                    }
                }
                if (found) {
                    return current;
                }
            }
            return alias;
        } catch (System.Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
            return alias;
        }
    }
    /// <summary>
    /// Unpacks the string made by BuildEnvironmentSummary back into Environment, EpisodePosition
    /// and Ambience, then clears EnvironmentSummary whether or not it held anything. Each part
    /// overwrites its field only when present and non-empty. A position that Convert.ToInt32
    /// rejects is logged and leaves EpisodePosition as it was. For example, "forest+12+rain" sets
    /// all three, and "forest+x" sets only Environment.
    /// </summary>
    public void ParseEnvironmentSummary() {
        if (EnvironmentSummary != null && EnvironmentSummary.Length > 0) {
            string[] parts = AppUtilities.SplitKeepEmptyB(EnvironmentSummary, '+');
            if (parts != null) {
                if (parts.Length != 0 && parts[0] != null && parts[0].Length > 0) {
                    Environment = parts[0];
                }
                if (parts.Length > 1 && parts[1] != null && parts[1].Length > 0) {
                    try {
                        EpisodePosition = System.Convert.ToInt32(parts[1]);
                    } catch (System.Exception ex) {
                        AppUtilities.LogExceptionWithPrefix(ex);
                    }
                }
                if (parts.Length > 2 && parts[2] != null && parts[2].Length > 0) {
                    Ambience = parts[2];
                }
            }
        }
        EnvironmentSummary = "";
    }
    /// <summary>
    /// Overwrites default-avatar slots with each non-empty slot of the given descriptor. Empty
    /// slots keep the default avatar's value.
    /// </summary>
    public void MergeAvatar(ContentDescriptor descriptor) {
        ContentDescriptor avatar = GetDefaultAvatar();
        for (int i = 0; i < descriptor.Components.Length; i++) {
            if (descriptor.Components[i].Length > 0) {
                avatar.Components[i] = descriptor.Components[i];
            }
        }
    }
    /// <summary>
    /// Returns the value stored for the first equal name, taken from the same index in SckValues,
    /// or null when the name is absent.
    /// </summary>
    public string GetSckValue(string name) {
        for (int i = 0; i < SckInventory.Count; i++) {
            if (SckInventory[i].Equals(name)) {
                return SckValues[i];
            }
        }
        return null;
    }
    public void SetLoadVersion(int version) {
        LoadVersion = version;
    }
    /// <summary>
    /// Adds the key only once, so AppKeyHidden stays free of duplicates.
    /// </summary>
    public void AddAppKeyHidden(int keyId) {
        for (int i = 0; i < AppKeyHidden.Count; i++) {
            if (AppKeyHidden[i] == keyId) {
                return;
            }
        }
        AppKeyHidden.Add(keyId);
    }
    public void ApplyEffectVersion(int version) {
        EffectVersion = version;
    }
    /// <summary>
    /// Removes the first equal entry only, with the same effect as RemoveHiddenAccessory.
    /// </summary>
    public void DeleteHiddenAccessory(string name) {
        for (int i = 0; i < HiddenAccessoryComponents.Count; i++) {
            if (HiddenAccessoryComponents[i].Equals(name)) {
                HiddenAccessoryComponents.RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// Removes every pair whose source equals alias, restarting the scan after each removal. A
    /// source whose index has no destination is not removed, so a removal never shifts the two
    /// lists out of step.
    /// </summary>
    public void RemoveMaterialMapping(string alias) {
        bool done;
        do {
            done = true;
            for (int i = 0; i < MaterialSources.Count; i++) {
                if (MaterialSources[i].Equals(alias) && MaterialDestinations.Count > i) {
                    MaterialSources.RemoveAt(i);
                    MaterialDestinations.RemoveAt(i);
                    done = false;
                    break;
                }
            }
        } while (!done);
    }
    /// <summary>
    /// Looks for a stored variable named variable plus one of the four suffixes that
    /// ((ValueType)j).ToString() gives for j from 0 to 3. Variables are tried in list order, and
    /// for each one the suffixes in order. On a match, the full stored name is written back through
    /// the ref parameter and its value returned. With no match, the argument is left as is and null
    /// is returned.
    /// </summary>
    public string FindEventValue(ref string variable) {
        for (int i = 0; i < EventVariables.Count; i++) {
            for (int j = 0; j < 4; j++) {
                string suffix = ((ValueType)j).ToString();
                if (EventVariables[i].Equals(variable + suffix)) {
                    variable = EventVariables[i];
                    return EventValues[i];
                }
            }
        }
        return null;
    }
    public bool IsNpcIgnored(string name) {
        for (int i = 0; i < IgnoredNpcs.Count; i++) {
            if (IgnoredNpcs[i].Equals(name)) {
                return true;
            }
        }
        return false;
    }
    public void ClearAppKeyHidden() {
        AppKeyHidden.Clear();
    }
    /// <summary>
    /// Removes every triple whose first key matches, taking the secondary and third entries at the
    /// same index. The scan restarts after each removal.
    /// </summary>
    public void RemoveAppKeys(int key) {
        bool done;
        do {
            done = true;
            for (int i = 0; i < AppSpecialKeys.Count; i++) {
                if (AppSpecialKeys[i] == key) {
                    AppSpecialKeys.RemoveAt(i);
                    AppSpecialKeySecondary.RemoveAt(i);
                    AppSpecialKeyThird.RemoveAt(i);
                    done = false;
                    break;
                }
            }
        } while (!done);
    }
    public bool HasAppKey(int keyId) {
        for (int i = 0; i < AppKeys.Count; i++) {
            if (AppKeys[i] == keyId) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Like GetAvatarCopy, but the loop starts at slot 1, so the body slot is never copied from the
    /// current snapshot.
    /// </summary>
    public ContentDescriptor GetAvatarCopyWithoutBody() {
        ContentDescriptor current = GetCurrentAvatar();
        ContentDescriptor copy = new ContentDescriptor();
        for (int i = 1; i < current.Components.Length; i++) {
            if (current.Components[i].Length > 0) {
                copy.Components[i] = current.Components[i];
            }
        }
        return copy;
    }
    /// <summary>
    /// Returns 0 rather than throwing when Stats is null or the cast kind is 7 or more.
    /// </summary>
    public int GetStat(StatKind kind) {
        if (Stats != null && (int)kind < Stats.Length) {
            return Stats[(int)kind].GetValue();
        }
        return 0;
    }
    /// <summary>
    /// True only when all seven slots read 0. ToJson then omits "stats" entirely, and the loader
    /// rebuilds the zeros through InitStats.
    /// </summary>
    private bool AreStatsEmpty() {
        for (int i = 0; i < Stats.Length; i++) {
            if (Stats[i].GetValue() != 0) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Builds a new array of seven zero slots, so KeyedInt references taken earlier no longer
    /// belong to the profile.
    /// </summary>
    public void InitStats() {
        Stats = new KeyedInt[7];
        for (int i = 0; i < 7; i++) {
            Stats[i] = new KeyedInt(0);
        }
    }
    public int GetAudioVersion() {
        return AudioVersion;
    }
    /// <summary>
    /// Overwrites the value for an existing name, or appends the name and value together. No call
    /// here removes an entry.
    /// </summary>
    public void SetSckValue(string name, string value) {
        for (int i = 0; i < SckInventory.Count; i++) {
            if (SckInventory[i].Equals(name)) {
                SckValues[i] = value;
                return;
            }
        }
        SckInventory.Add(name);
        SckValues.Add(value);
    }
    public void ApplyTransitionVersion(int version) {
        TransitionVersion = version;
    }
    /// <summary>
    /// Registers a suffixed variant of every accessory, visible and hidden, with visible variants
    /// keeping the original key. It works on copies of the lists so that entries appended during
    /// the loop are not revisited. The originals stay registered.
    /// </summary>
    public void AppendSuffixToKeys(string suffix) {
        System.Collections.Generic.List<string> components = new System.Collections.Generic.List<string>(AccessoryComponents);
        System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(AppKeys);
        System.Collections.Generic.List<string> hidden;
        for (int i = 0; i < components.Count; i++) {
            string component = components[i];
            int keyId = keys[i];
            // Any existing suffix from the first "+" on is cut off before the new one is added.
            // For example, "hat+v1" with suffix "+v2" gives "hat+v2". An entry already ending in
            // that exact suffix maps to itself and is skipped, and AddAccessory ignores names
            // already present.
            if (component.Contains("+")) {
                component = component.Substring(0, component.IndexOf("+"));
            }
            component += suffix;
            if (!components[i].Equals(component)) {
                AddAccessory(component, keyId);
            }
        }
        hidden = new System.Collections.Generic.List<string>(HiddenAccessoryComponents);
        for (int i = 0; i < hidden.Count; i++) {
            string component = hidden[i];
            if (component.Contains("+")) {
                component = component.Substring(0, component.IndexOf("+"));
            }
            component += suffix;
            if (!hidden[i].Equals(component)) {
                AddHiddenAccessoryIfAbsent(component);
            }
        }
    }
    /// <summary>
    /// Starts this profile over under the tracker's Index, taking nothing else from tracker. Scene
    /// state is reset as in ResetProfile, and LockState, Language and stats are restored to their
    /// defaults as well. With fullReset the persistent part also goes: ShotCount, avatar indices,
    /// accessories, every key list, event lists, material mapping, NPC pool, pinned chat logs,
    /// avatars, snapshots and the pinned, rewritable and saved layers. FontVersion, EffectVersion
    /// and EmoteVersion survive both modes.
    /// </summary>
    public void CopyFromSnapshot(ProgressTracker tracker, bool fullReset) {
        Index = tracker.Index;
        InkName = "";
        PointOfView = "";
        Environment = "";
        EnvironmentSummary = "";
        Ambience = "";
        Music = "";
        ChatMetadata = "";
        ChatMetaOther = "";
        ChatOpening = "";
        ChatMeta = "";
        EnvironmentLayers = new System.Collections.Generic.List<string>();
        HiddenLayers = new System.Collections.Generic.List<string>();
        Snapshot = new SimpleJSON.JSONObject();
        EpisodePosition = 0;
        EpisodePositionVersion = 0;
        CompletionRatio = 0f;
        MusicVolume = 1f;
        SceneIndex = 0;
        LockState = 1;
        LoadVersion = 0;
        DataVersion = 0;
        VideoVersion = 0;
        AudioVersion = 0;
        TransitionVersion = 0;
        MaterialVersion = 0;
        AccessoryVersion = 0;
        Language = "en";
        InitStats();
        SckInventory = new System.Collections.Generic.List<string>();
        SckValues = new System.Collections.Generic.List<string>();
        Npcs = new System.Collections.Generic.List<ContentDescriptor>();
        IgnoredNpcs = new System.Collections.Generic.List<string>();
        CmeEntries = new System.Collections.Generic.List<string>();
        VisualEffects = new System.Collections.Generic.List<string>();
        ResetIndex = -1;
        ChatAttempt = 0;
        ChatSetting = "";
        ChatSessions = new System.Collections.Generic.List<EventLog>();
        if (fullReset) {
            ShotCount = 0;
            AvatarIndex = 0;
            AvatarIndexSecondary = 0;
            HiddenAccessoryComponents = new System.Collections.Generic.List<string>();
            AccessoryComponents = new System.Collections.Generic.List<string>();
            AppKeys = new System.Collections.Generic.List<int>();
            AppKeyHidden = new System.Collections.Generic.List<int>();
            AppSpecialKeys = new System.Collections.Generic.List<int>();
            AppSpecialKeySecondary = new System.Collections.Generic.List<int>();
            AppSpecialKeyThird = new System.Collections.Generic.List<int>();
            EventVariables = new System.Collections.Generic.List<string>();
            EventValues = new System.Collections.Generic.List<string>();
            MaterialSources = new System.Collections.Generic.List<string>();
            MaterialDestinations = new System.Collections.Generic.List<string>();
            NpcPool = new System.Collections.Generic.List<string>();
            PinnedChatSessions = new System.Collections.Generic.List<EventLog>();
            Avatars = new System.Collections.Generic.List<ContentDescriptor>();
            AvatarSnapshots = new System.Collections.Generic.List<ContentDescriptor>();
            PinnedEnvironmentLayers = new System.Collections.Generic.List<string>();
            PinnedHiddenLayers = new System.Collections.Generic.List<string>();
            RewritableLayers = new System.Collections.Generic.List<string>();
            HiddenRewritableLayers = new System.Collections.Generic.List<string>();
            SavedLayers = new System.Collections.Generic.List<string>();
            HiddenSavedLayers = new System.Collections.Generic.List<string>();
        }
    }
    public int GetLoadVersion() {
        return LoadVersion;
    }
}
