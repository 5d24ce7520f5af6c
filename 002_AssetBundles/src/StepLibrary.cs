/*
 * Holds a growing list of integer pairs and a set of static functions that map an integer to a
 * small category number. Every Add method builds a new IndexPair from its two arguments and
 * appends it to the shared public Entries list, so entries keep call order and nothing tells one
 * Add method's entries from another's. Each Classify method walks a fixed ladder of threshold
 * checks against values read from GameBalanceConfig at call time and returns the result paired
 * with the first threshold the input meets. Zero is answered before any config lookup, and inputs
 * below every threshold fall through to a default.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class StepLibrary : object
{
    public int Tally;
    /// <summary>
    /// Appends one entry at the end of Entries; repeated calls with the same arguments add
    /// duplicates rather than replacing anything, and no range check is made on either index.
    /// </summary>
    public void AddStep(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
    /// <summary>
    /// Records the pair exactly as AddStep does, so a jump cannot be recognised afterwards from
    /// Entries alone.
    /// </summary>
    public void AddJump(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
    /// <summary>
    /// Shared by every Add method; since it is a public mutable field, outside code can also add,
    /// remove or replace entries directly.
    /// </summary>
    public System.Collections.Generic.List<IndexPair> Entries = new System.Collections.Generic.List<IndexPair>();
    /// <summary>
    /// Checks run top to bottom and the first threshold met decides the result, so a value that
    /// clears both the first and second thresholds returns 0, not 1. A value of 0 returns 1 without
    /// touching the config, and a value below all six thresholds returns 0.
    /// </summary>
    public static int ClassifyPower(int value) {
        if (0 == value) {
            return 1;
        }
        // Each check reads the threshold fresh, so changes to the balance config take effect on
        // the next call without any caching here.
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(0)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetInstance().GetFavsToStr(1)) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetInstance().GetBundleDestroyedValue(5)) {
            return 3;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(2)) {
            return 5;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetBundleDestroyedValue(2)) {
            return 6;
        }
        if (value >= GameBalanceConfig.Instance.GetFavsToStr(5)) {
            return 5;
        }
        return 0;
    }
    /// <summary>
    /// Same first-match ladder; zero and inputs below every threshold both yield 0, so callers
    /// cannot tell those two cases apart from the result.
    /// </summary>
    public static int ClassifyRank(int value) {
        if (0 == value) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetInstance().GetAvtapValue(1)) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetProgress(0)) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetInstance().GetProgress(3)) {
            return 7;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(3)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetFavsToStr(6)) {
            return 3;
        }
        if (value >= GameBalanceConfig.Instance.GetBundleDestroyedValue(8)) {
            return 5;
        }
        return 0;
    }
    public void AddTurn(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
    public void AddWait(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
    /// <summary>
    /// Zero maps to 1, while an input too low for any threshold maps to 0; the order of checks, not
    /// the size of the thresholds, decides which band wins when several are met.
    /// </summary>
    public static int ClassifyTier(int value) {
        if (0 == value) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetInstance().GetProgress(0)) {
            return 0;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(1)) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetBundleDestroyedValue(4)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetInstance().GetAvtapValue(2)) {
            return 3;
        }
        if (value >= GameBalanceConfig.Instance.GetBundleDestroyedValue(5)) {
            return 5;
        }
        if (value >= GameBalanceConfig.Instance.GetFavsToStr(7)) {
            return 7;
        }
        return 0;
    }
    /// <summary>
    /// First-match ladder mixing four config lookups; zero and the fall-through case both return 0.
    /// </summary>
    public static int ClassifyGrade(int value) {
        if (0 == value) {
            return 0;
        }
        if (value >= GameBalanceConfig.Instance.GetFavsToStr(1)) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetFavsToStr(1)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetInstance().GetBundleDestroyedValue(3)) {
            return 2;
        }
        if (value >= GameBalanceConfig.Instance.GetBundleDestroyedValue(4)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetAvatarSocialStat(5)) {
            return 6;
        }
        if (value >= GameBalanceConfig.GetInstance().GetProgress(4)) {
            return 7;
        }
        return 0;
    }
    public void AddSpawn(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
    public void AddLink(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
    /// <summary>
    /// Zero, the fall-through case and two of the rungs all return 0, so only results 1, 2 and 7
    /// say which threshold was met.
    /// </summary>
    public static int ClassifyBand(int value) {
        if (0 == value) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetBundleDestroyedValue(1)) {
            return 1;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(1)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetProgress(4)) {
            return 7;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetAvatarSocialStat(7)) {
            return 2;
        }
        if (value >= GameBalanceConfig.GetInstance().GetFavsToStr(6)) {
            return 2;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetAvtapValue(1)) {
            return 0;
        }
        return 0;
    }
    /// <summary>
    /// Unlike most ladders here, both zero and the fall-through case return 1.
    /// </summary>
    public static int ClassifyStage(int value) {
        if (0 == value) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetInstance().GetProgress(0)) {
            return 1;
        }
        if (value >= GameBalanceConfig.Instance.GetAvatarSocialStat(1)) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetAvtapValue(1)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetInstance().GetBundleDestroyedValue(8)) {
            return 6;
        }
        if (value >= GameBalanceConfig.Instance.GetProgress(6)) {
            return 6;
        }
        if (value >= GameBalanceConfig.Instance.GetBundleDestroyedValue(1)) {
            return 2;
        }
        return 1;
    }
    /// <summary>
    /// Tries the AvtapValue thresholds at indices 0 through 5 in order and returns the index of the
    /// first one met. For example, a value below thresholds 0 and 1 but at or above threshold 2
    /// returns 2. Values under threshold 5 return 0, as do zero and values meeting threshold 0.
    /// </summary>
    public static int ClassifyLevel(int value) {
        if (0 == value) {
            return 0;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(0)) {
            return 0;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(1)) {
            return 1;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(2)) {
            return 2;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(3)) {
            return 3;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(4)) {
            return 4;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(5)) {
            return 5;
        }
        return 0;
    }
    /// <summary>
    /// Zero and inputs below every threshold return 1; a hit on the AvtapValue(7) rung is the only
    /// way to get 6.
    /// </summary>
    public static int ClassifyKind(int value) {
        if (0 == value) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetAvtapValue(1)) {
            return 1;
        }
        if (value >= GameBalanceConfig.Instance.GetProgress(0)) {
            return 0;
        }
        if (value >= GameBalanceConfig.Instance.GetAvatarSocialStat(5)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetAvtapValue(7)) {
            return 6;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetProgress(7)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetBundleDestroyedValue(1)) {
            return 2;
        }
        return 1;
    }
    /// <summary>
    /// Two FavsToStr(0) checks are read through different accessors, and the first one met decides
    /// the result; the fall-through result is 1.
    /// </summary>
    public static int ClassifyGroup(int value) {
        if (0 == value) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetInstance().GetAvatarSocialStat(0)) {
            return 1;
        }
        if (value >= GameBalanceConfig.Instance.GetFavsToStr(0)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetInstance().GetFavsToStr(0)) {
            return 4;
        }
        if (value >= GameBalanceConfig.Instance.GetBundleDestroyedValue(7)) {
            return 7;
        }
        if (value >= GameBalanceConfig.Instance.GetAvtapValue(5)) {
            return 6;
        }
        if (value >= GameBalanceConfig.Instance.GetBundleDestroyedValue(8)) {
            return 4;
        }
        return 1;
    }
    /// <summary>
    /// First-match ladder; zero returns 0 but an input below every threshold returns 1.
    /// </summary>
    public static int ClassifyZone(int value) {
        if (0 == value) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetFavsToStr(1)) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetInstance().GetAvtapValue(0)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetInstance().GetAvtapValue(4)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetAvatarSocialStat(4)) {
            return 5;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetBundleDestroyedValue(1)) {
            return 3;
        }
        if (value >= GameBalanceConfig.Instance.GetProgress(2)) {
            return 7;
        }
        return 1;
    }
    /// <summary>
    /// Zero and the fall-through case both return 1; the first threshold met decides among 0, 2, 1
    /// and 3.
    /// </summary>
    public static int ClassifyMode(int value) {
        if (0 == value) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetInstance().GetFavsToStr(1)) {
            return 0;
        }
        if (value >= GameBalanceConfig.Instance.GetProgress(0)) {
            return 0;
        }
        if (value >= GameBalanceConfig.GetInstance().GetProgress(7)) {
            return 2;
        }
        if (value >= GameBalanceConfig.GetInstance().GetBundleDestroyedValue(0)) {
            return 2;
        }
        if (value >= GameBalanceConfig.GetInstance().GetBundleDestroyedValue(0)) {
            return 1;
        }
        if (value >= GameBalanceConfig.GetSharedInstance().GetAvatarSocialStat(1)) {
            return 3;
        }
        return 1;
    }
    /// <summary>
    /// Appends the pair to Entries in call order, the same way AddStep does.
    /// </summary>
    public void AddHold(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
    public void AddPulse(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
    public void AddBurst(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
    public void AddCue(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
    /// <summary>
    /// Last of the Add methods; like the others it keeps no count and leaves Tally unchanged.
    /// </summary>
    public void AddGap(int primary, int secondary)
    {
        IndexPair pair = new IndexPair();
        pair.Primary = primary;
        pair.Secondary = secondary;
        Entries.Add(pair);
    }
}
