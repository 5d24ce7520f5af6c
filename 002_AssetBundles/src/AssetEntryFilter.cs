using System.Collections.Generic;
using SimpleJSON;

public class AssetEntryFilter {
    /// <summary>
    /// Shared static lists; both start empty rather than null.
    /// </summary>
    public static List<ScoreData> AllEntries = new List<ScoreData>();
    public static List<ScoreData> ActiveEntries = new List<ScoreData>();
    public static HCFILBCHGCBPlaceholderGuard Unused;
}
