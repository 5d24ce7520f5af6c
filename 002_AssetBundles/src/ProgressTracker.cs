/// <summary>
/// Holds one entry's saved progress: an index, a two-slot Progress array, a sync level, a phase,
/// two counters, a bit-flag field and a checkpoint. LoadFromJson fills every field from short JSON
/// keys and falls back to a default when a key is missing. ToJsonV3 writes the same keys but skips
/// progress, counters, flags and checkpoint when they are at or below those defaults, so missing
/// keys load back as defaults. Most other members compare the two Progress slots or pass Flags to
/// AppUtilities bit helpers.
/// </summary>
public class ProgressTracker {
    public int Phase;
    public int Snapshots;
    public int Flags;
    public int OrderCount;
    /// <summary>
    /// Only the phase, the two counters and the checkpoint return to their initial values; Index,
    /// Progress, Flags and the sync level keep what they hold.
    /// </summary>
    public void ResetToDefaults() {
        OrderCount = 0;
        Snapshots = 0;
        Checkpoint = -1;
        Phase = 0;
    }
    public void SetSyncLevelA(int level) {
        syncLevel = level;
    }
    public int GetSyncLevelA() {
        return syncLevel;
    }
    public int GetSyncLevelB() {
        return syncLevel;
    }
    public void ClearPhaseTwo() {
        OrderCount = 0;
        Snapshots = 0;
        Checkpoint = -1;
        Phase = 0;
    }
    public void LoadFromJson(SimpleJSON.JSONObject json) {
        Index = json["ind"].AsInt;
        // Progress is replaced before reading, so when "prgr" is missing both slots stay -1.
        Progress = new int[]{-1, -1};
        if (json["prgr"] != null) {
            SimpleJSON.JSONArray array = json["prgr"].AsArray;
            // Each stored entry goes into the matching slot, so the stored array must have at most
            // two entries or the write runs past the end of Progress.
            for (int i = 0; i < array.Count; i++) {
                Progress[i] = array[i].AsInt;
            }
        }
        // Same default of 1 as the field initializer, used when "syn" is missing.
        syncLevel = 1;
        if (json["syn"] != null) {
            syncLevel = json["syn"].AsInt;
        }
        Phase = 0;
        if (json["strtd"] != null) {
            Phase = json["strtd"].AsInt;
        }
        OrderCount = 0;
        if (json["odrci"] != null) {
            OrderCount = json["odrci"].AsInt;
        }
        Snapshots = 0;
        if (json["snap"] != null) {
            Snapshots = json["snap"].AsInt;
        }
        Flags = 0;
        if (json["cch"] != null) {
            Flags = json["cch"].AsInt;
        }
        // -1 means no checkpoint; ToJsonV3 writes "inkr" only for values of 0 or more.
        Checkpoint = -1;
        if (json["inkr"] != null) {
            Checkpoint = json["inkr"].AsInt;
        }
    }
    public void SetSyncLevelB(int level) {
        syncLevel = level;
    }
    public void AddFlag(int flag) {
        AppUtilities.SetBitChecked(ref Flags, flag);
    }
    public bool HasFlagA(int flag) {
        return AppUtilities.IsBitSet(Flags, flag);
    }
    public bool HasFlagB(int flag) {
        return AppUtilities.IsBitSet(Flags, flag);
    }
    public void RemoveFlag(int flag) {
        AppUtilities.ClearBitViaArray(ref Flags, flag);
    }
    /// <summary>
    /// The unlock state ("syn") is 0 (locked) or 1 (unlocked); any other value is invalid and
    /// RefreshStoryLocks relocks the entry.
    /// </summary>
    public bool IsUnlockValid() {
        return syncLevel == 0 || syncLevel == 1;
    }
    /// <summary>
    /// True only when both slots are exactly -1.
    /// </summary>
    public bool AreBothSlotsUnset() {
        return Progress[0] == Progress[1] && Progress[0] == -1;
    }
    private int syncLevel = 1;
    public int Index = -1;
    public int[] Progress = new int[]{-1, -1};
    public int Checkpoint = -1;
    public ProgressTracker() {
    }
    /// <summary>
    /// True when the slots match and the shared value is anything other than -1, including other
    /// negative numbers.
    /// </summary>
    public bool AreSlotsEqualSetNotUnset() {
        return Progress[0] == Progress[1] && !(Progress[0] == -1);
    }
    public void SetSyncLevelC(int level) {
        syncLevel = level;
    }
    public bool SlotsDiffer() {
        return !(Progress[0] == Progress[1]);
    }
    public bool HasFlagC(int flag) {
        return AppUtilities.IsBitSet(Flags, flag);
    }
    public int GetSyncLevelC() {
        return syncLevel;
    }
    /// <summary>
    /// True when every slot is negative, not only -1; ToJsonV3 uses this to leave out "prgr".
    /// </summary>
    private bool IsProgressUnset() {
        for (int i = 0; i < Progress.Length; i++) {
            if (Progress[i] >= 0) {
                return false;
            }
        }
        return true;
    }
    public void SetSyncLevelD(int level) {
        syncLevel = level;
    }
    public bool IsSecondSlotUnsetEqual() {
        return Progress[1] == Progress[0] && Progress[1] == -1;
    }
    public void ToggleFlagA(int flag) {
        AppUtilities.ClearBitViaArray(ref Flags, flag);
    }
    public bool SlotsDifferAlt() {
        return !(Progress[0] == Progress[1]);
    }
    public bool SlotsDifferB() {
        return !(Progress[0] == Progress[1]);
    }
    /// <summary>
    /// When resetProgress is false, the slot values survive and only the phase, counters and
    /// checkpoint reset.
    /// </summary>
    public void ResetProgressAndPhase(bool resetProgress) {
        if (resetProgress) {
            Progress = new int[]{-1, -1};
        }
        OrderCount = 0;
        Snapshots = 0;
        Checkpoint = -1;
        Phase = 0;
    }
    public bool IsFirstSlotNotEqualOrUnset() {
        // For example {-1,-1} gives true, {2,2} gives false and {2,3} gives true.
        return Progress[0] != Progress[1] || Progress[0] == -1;
    }
    public bool IsFirstSlotNotEqualOrUnsetB() {
        return Progress[0] != Progress[1] || Progress[0] == -1;
    }
    public bool HasFlagD(int flag) {
        return AppUtilities.IsBitSet(Flags, flag);
    }
    public bool IsSecondSlotNotEqualOrUnset() {
        return Progress[0] != Progress[1] || Progress[1] == -1;
    }
    /// <summary>
    /// Numbers are written as strings, and LoadFromJson reads them back with AsInt.
    /// </summary>
    public SimpleJSON.JSONObject ToJsonV3() {
        SimpleJSON.JSONObject result = new SimpleJSON.JSONObject();
        result["ind"] = Index.ToString();
        if (!IsProgressUnset()) {
            SimpleJSON.JSONArray array = new SimpleJSON.JSONArray();
            for (int i = 0; i < Progress.Length; i++) {
                array.Add(Progress[i].ToString());
            }
            result["prgr"] = array;
        }
        if (Snapshots > 0) {
            result["snap"] = Snapshots.ToString();
        }
        if (OrderCount > 0) {
            result["odrci"] = OrderCount.ToString();
        }
        // "syn" and "strtd" are always written, even when they hold their defaults.
        result["syn"] = syncLevel.ToString();
        result["strtd"] = Phase.ToString();
        if (Flags > 0) {
            result["cch"] = Flags.ToString();
        }
        if (Checkpoint >= 0) {
            result["inkr"] = Checkpoint.ToString();
        }
        return result;
    }
    public void SetSyncLevelE(int level) {
        syncLevel = level;
    }
    public void ToggleFlagB(int flag) {
        AppUtilities.SetBitChecked(ref Flags, flag);
    }
    /// <summary>
    /// Matching slots give the next number: {3,3} gives 4 and {-1,-1} gives 0. Otherwise a negative
    /// first slot gives 0, so {-1,2} gives 0, and any other first slot is returned as it is, so
    /// {5,2} gives 5.
    /// </summary>
    public int ComputeNextIndexE() {
        if (Progress[0] == Progress[1]) {
            return Progress[0] + 1;
        }
        if (Progress[0] < 0) {
            return 0;
        }
        return Progress[0];
    }
    public int GetSyncLevelD() {
        return syncLevel;
    }
    public bool AreFirstSlotsEqual() {
        return Progress[0] == Progress[1];
    }
    public bool SlotsDifferC() {
        // Same result as IsSecondSlotNotEqualOrUnset, with the two operands of the comparison
        // swapped.
        return Progress[1] != Progress[0] || Progress[1] == -1;
    }
}
