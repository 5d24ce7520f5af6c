using System.Collections.Generic;
using SimpleJSON;

public class AssetEntryFilter {
    /// <summary>
    /// Shared static lists; both start empty rather than null.
    /// </summary>
    public static List<ScoreData> AllEntries = new List<ScoreData>();
    public static List<ScoreData> ActiveEntries = new List<ScoreData>();
    public static HCFILBCHGCBPlaceholderGuard Unused;
    public static void ResetEntryList() {
        AllEntries.Clear();
        ActiveEntries.Clear();
    }

    /// <summary>
    /// One entry per ranked anthology, in the server's order: Score holds the anthology index
    /// ("aind") and Level the vote count ("cnt").
    /// </summary>
    public static void LoadAindEntries(JSONArray votes) {
        for (int i = 0; i < votes.Count; i++) {
            ScoreData entry = new ScoreData();
            entry.Score = votes[i]["aind"].AsInt;
            entry.Level = votes[i]["cnt"].AsInt;
            AllEntries.Add(entry);
        }
    }

    /// <summary>
    /// Keeps, in ranking order, the entries whose anthology is loaded.
    /// </summary>
    public static void BuildActiveEntriesFromAssets(List<AssetAnthology> anthologies) {
        ActiveEntries.Clear();
        for (int i = 0; i < AllEntries.Count; i++) {
            for (int j = 0; j < anthologies.Count; j++) {
                if (anthologies[j].header.index == AllEntries[i].Score) {
                    ActiveEntries.Add(AllEntries[i]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The active entry of the anthology, or an entry with no votes.
    /// </summary>
    public static ScoreData GetActiveEntryOrZeroDefault(int anthologyIndex) {
        for (int i = 0; i < ActiveEntries.Count; i++) {
            if (ActiveEntries[i].Score == anthologyIndex) {
                return ActiveEntries[i];
            }
        }
        ScoreData empty = new ScoreData();
        empty.Score = anthologyIndex;
        return empty;
    }

    /// <summary>
    /// True when the anthology is among the first ten active entries.
    /// </summary>
    public static bool ContainsActiveIndexWithin10(int anthologyIndex) {
        for (int i = 0; i < ActiveEntries.Count && i < 10; i++) {
            if (ActiveEntries[i].Score == anthologyIndex) {
                return true;
            }
        }
        return false;
    }
}
