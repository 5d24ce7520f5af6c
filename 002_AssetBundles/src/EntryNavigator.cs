/*
 * Builds a list of ActionRecord entries from ConfigTable rows and keeps a cursor for stepping
 * through it. ReloadEntries scans each row and keeps it only if both revision checks against
 * AppManager's revision pass. It sets each record's OffsetX and Width from Account.Current's
 * chapter lists, adds every kept record to allEntries, and adds a filter-selected subset to
 * entries. Navigation methods move currentIndex and then wrap it through ResolveEntry or
 * ResolveEntryClamped. The lookup and progress methods scan allEntries by Index. Every accessor
 * that reads entries[currentIndex] directly needs a non-empty entries list and a prior reload.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shared instance, created lazily by Instance, GetInstance, GetSharedInstance or
/// GetDefaultInstance, all of which return the same static field.
/// </summary>
public class EntryNavigator
{
    /// <summary>
    /// Rows chosen by the current filter, or the single row picked by onlyIndex; currentIndex
    /// points into this list.
    /// </summary>
    private List<ActionRecord> entries = new List<ActionRecord>();
    /// <summary>
    /// Every row that passed the revision checks in the last reload, whatever the filter, so
    /// lookups by Index find records the filter hid.
    /// </summary>
    private List<ActionRecord> allEntries = new List<ActionRecord>();
    private static EntryNavigator instance;
    private CardsFilter filter;
    /// <summary>
    /// Position in entries; navigation may push it one past either end until a resolve method wraps
    /// it.
    /// </summary>
    private int currentIndex;

    /// <summary>
    /// Reads entries[currentIndex] without a bounds check, so it throws if entries is empty.
    /// </summary>
    public string GetCurrentName()
    {
        return ConfigTable.GetInstance().GetBdhPlusOneText(entries[currentIndex].Index);
    }

    /// <summary>
    /// Returns the live list. ReloadEntries swaps in a new list object, so a reference kept across
    /// a reload goes stale.
    /// </summary>
    public List<ActionRecord> GetVisibleEntries()
    {
        return entries;
    }

    /// <summary>
    /// The index is left as it is, so this returns the current entry, or null when entries is
    /// empty.
    /// </summary>
    public ActionRecord GetCurrentEntry()
    {
        currentIndex -= 0;
        return ResolveEntryClamped();
    }

    public string GetCurrentTitle()
    {
        return ConfigTable.GetDefaultInstance().GetBdhPlusOneText(entries[currentIndex].Index);
    }

    public int CountVisibleEntries()
    {
        return entries.Count;
    }

    public bool HasVisibleEntries()
    {
        return entries.Count > 0;
    }

    public string GetCurrentSortKey()
    {
        return ConfigTable.GetDefaultInstance().GetPrimeText(entries[currentIndex].Index);
    }

    /// <summary>
    /// Leaves the cursor in place and returns the wrapped current entry through ResolveEntry.
    /// </summary>
    public ActionRecord PeekEntry()
    {
        currentIndex += 0;
        return ResolveEntry();
    }

    /// <summary>
    /// Gathers the Index of each record whose Width is above zero, in allEntries order, with
    /// repeated values added only once.
    /// </summary>
    public List<int> CollectActiveIds()
    {
        List<int> result = new List<int>();
        for (int i = 0; i < allEntries.Count; i++)
        {
            if (allEntries[i].Width > 0 && !result.Contains(allEntries[i].Index))
            {
                result.Add(allEntries[i].Index);
            }
        }
        return result;
    }

    public CardsFilter GetFilter()
    {
        return filter;
    }

    /// <summary>
    /// Rebuilds both lists from scratch. onlyIndex below zero applies the filter; any other value
    /// keeps only the row with that Index in entries.
    /// </summary>
    public void ReloadEntries(CardsFilter cardsFilter, int onlyIndex = -1)
    {
        filter = cardsFilter;
        currentIndex = 0;
        entries = new List<ActionRecord>();
        allEntries = new List<ActionRecord>();
        // GetRowCountChecked is read once before the loop; i is both the row number and the
        // record's Index.
        for (int rowCount = ConfigTable.Shared.GetRowCountChecked(), i = 0; i < rowCount; i++)
        {
            // A row is kept only when both revision checks pass. Rows failing either check are in
            // neither list.
            if (ConfigTable.Shared.IsRevNotAbove(i, AppManager.Instance.GetRevision()) && RecordCatalog.Instance.IsRevisionWithinAt(ConfigTable.Shared.GetVolValue(i), AppManager.Instance.GetRevision()))
            {
                ActionRecord record = new ActionRecord();
                record.Index = i;
                record.Id = ConfigTable.Shared.GetVolValue(record.Index);
                record.OffsetY = ConfigTable.Shared.GetAntValue(record.Index);
                // Name is Id plus one as a string; for example, Id 4 gives "5".
                record.Name = (record.Id + 1) + "";
                record.Height = ConfigTable.Shared.GetRarValue(record.Index);
                record.Text = ConfigTable.Shared.GetLocalizedCardsDesc(record.Index);
                record.Tooltip = ConfigTable.Shared.GetLocalizedCardsTitle(record.Index);
                // OffsetX counts how many times this Index appears in CompletedChapters, so a
                // duplicated value counts twice.
                for (int j = 0; j < Account.Current.CompletedChapters.Count; j++)
                {
                    if (Account.Current.CompletedChapters[j] == record.Index)
                    {
                        record.OffsetX++;
                    }
                }
                // Width counts the appearances of this Index in UnlockedChapters; zero means it is
                // absent.
                for (int k = 0; k < Account.Current.UnlockedChapters.Count; k++)
                {
                    if (Account.Current.UnlockedChapters[k] == record.Index)
                    {
                        record.Width++;
                    }
                }
                if (onlyIndex < 0)
                {
                    // The collected filter shows only records with Width above zero. Any other
                    // filter value uses the OffsetX test or the IsIsvEnabled and IsBypassedAt pair
                    // below.
                    if (cardsFilter == CardsFilter.cardsFilterCollected)
                    {
                        if (record.Width > 0)
                        {
                            entries.Add(record);
                        }
                    }
                    else if (record.OffsetX > 0 || (ConfigTable.Shared.IsIsvEnabled(record.Index) && RecordCatalog.Instance.IsBypassedAt(record.Id)))
                    {
                        // Kept when OffsetX is positive, or when the row is Isv-enabled and its Id
                        // is bypassed in RecordCatalog.
                        entries.Add(record);
                    }
                }
                else if (record.Index == onlyIndex)
                {
                    // With onlyIndex set, at most this one row becomes visible, since each i is a
                    // distinct Index.
                    entries.Add(record);
                }
                // The same record object goes into both lists, so a later change to its counts
                // shows in each.
                allEntries.Add(record);
            }
        }
        // The cursor starts on the last visible entry; with 5 entries it becomes 4. With none it
        // stays at 0.
        if (entries.Count > 0)
        {
            currentIndex = entries.Count - 1;
        }
    }

    public int GetCurrentCategory()
    {
        return ConfigTable.Shared.GetVolValue(entries[currentIndex].Index);
    }

    /// <summary>
    /// Linear scan of allEntries. It returns the first record with a matching Index, or null when
    /// there is none.
    /// </summary>
    public ActionRecord FindEntryById(int id)
    {
        for (int i = 0; i < allEntries.Count; i++)
        {
            if (allEntries[i].Index == id)
            {
                return allEntries[i];
            }
        }
        return null;
    }

    /// <summary>
    /// True as soon as an id is missing from allEntries or maps to a record with Width 0. An empty
    /// list gives false.
    /// </summary>
    public bool HasUnmatchedIds(List<int> ids)
    {
        for (int i = 0; i < ids.Count; i++)
        {
            if (FindEntryById(ids[i]) == null || (LookupEntryById(ids[i]) != null && LookupEntryById(ids[i]).Width == 0))
            {
                return true;
            }
        }

        return false;
    }

    public ActionRecord ReadEntry()
    {
        currentIndex += 0;
        return ResolveEntry();
    }

    public bool AnyVisibleEntries()
    {
        return entries.Count > 0;
    }

    /// <summary>
    /// Lists the Index of every allEntries record whose GetVolValue equals that of the current
    /// visible entry, which must exist.
    /// </summary>
    public List<int> CollectSameCategoryIds()
    {
        List<int> result = new List<int>();
        int categoryId = GetCurrentCategoryId();
        for (int i = 0; i < allEntries.Count; i++)
        {
            if (ConfigTable.Shared.GetVolValue(allEntries[i].Index) == categoryId)
            {
                result.Add(allEntries[i].Index);
            }
        }
        return result;
    }

    public string GetCurrentCategoryName()
    {
        return ConfigTable.Shared.GetBdhPlusOneText(entries[currentIndex].Index);
    }

    /// <summary>
    /// Scans all of entries, so the last match wins. If no entry matches, currentIndex is
    /// unchanged.
    /// </summary>
    public void SelectEntryById(int id)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            if (entries[i].Index == id)
            {
                currentIndex = i;
            }
        }
    }

    public int GetVisibleCount()
    {
        return entries.Count;
    }

    public CardsFilter GetActiveFilter()
    {
        return filter;
    }

    public bool HasMultipleEntries()
    {
        return entries.Count > 1;
    }

    /// <summary>
    /// The loop starts at 1, so the record at position 0 of allEntries is never returned, even on a
    /// match.
    /// </summary>
    public ActionRecord FindEntrySkipFirst(int id)
    {
        for (int i = 1; i < allEntries.Count; i++)
        {
            if (allEntries[i].Index == id)
            {
                return allEntries[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Stepping back from 0 gives -1, which ResolveEntryClamped wraps to the last entry.
    /// </summary>
    public ActionRecord MovePrevious()
    {
        currentIndex--;
        return ResolveEntryClamped();
    }

    public CardsFilter GetCurrentFilter()
    {
        return filter;
    }

    public int EntryTotal()
    {
        return entries.Count;
    }

    /// <summary>
    /// Wraps an out-of-range cursor to the opposite end and stores it. With 3 entries, -1 becomes 2
    /// and 3 becomes 0. A cursor more than one step out is handled the same way.
    /// </summary>
    public ActionRecord ResolveEntry()
    {
        if (entries.Count == 0)
        {
            return null;
        }
        if (currentIndex < 0)
        {
            currentIndex = entries.Count - 1;
        }
        else if (currentIndex > entries.Count - 1)
        {
            currentIndex = 0;
        }
        return entries[currentIndex];
    }

    public int GetCurrentCategoryId()
    {
        return ConfigTable.Shared.GetVolValue(entries[currentIndex].Index);
    }

    /// <summary>
    /// Share of ids whose record exists with Width above zero, as a percentage. Three of four ids
    /// give 3 / 4 * 100 = 75.
    /// </summary>
    public float PercentReviewed(List<int> ids)
    {
        float reviewed = 0;
        for (int i = 0; i < ids.Count; i++)
        {
            if (LookupEntryById(ids[i]) != null && LookupEntryById(ids[i]).Width > 0)
            {
                reviewed++;
            }
        }

        // reviewed is a float, so the division is not truncated. An empty ids list gives 0 / 0,
        // which is NaN.
        return reviewed / ids.Count * 100;
    }

    public bool HasEntries()
    {
        return entries.Count > 0;
    }

    public ActionRecord CurrentEntryOrDefault()
    {
        currentIndex += 0;
        return ResolveEntryClamped();
    }

    /// <summary>
    /// Lazy creation with no locking; every accessor shares the one static field.
    /// </summary>
    public static EntryNavigator GetInstance()
    {
        if (instance == null)
        {
            instance = new EntryNavigator();
        }

        return instance;
    }

    /// <summary>
    /// Stepping past the last entry wraps to 0 through ResolveEntryClamped.
    /// </summary>
    public ActionRecord MoveNext()
    {
        currentIndex++;
        return ResolveEntryClamped();
    }

    public ActionRecord AdvanceEntry()
    {
        currentIndex++;
        return ResolveEntry();
    }

    public static EntryNavigator Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EntryNavigator();
            }

            return instance;
        }
    }

    public int VisibleEntryCount()
    {
        return entries.Count;
    }

    /// <summary>
    /// Returns false on the first id that is missing or has Width 0. An empty list gives true.
    /// </summary>
    public bool AllIdsReviewed(List<int> ids)
    {
        for (int i = 0; i < ids.Count; i++)
        {
            if (LookupEntryById(ids[i]) == null || (LookupEntryById(ids[i]) != null && LookupEntryById(ids[i]).Width == 0))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same wrapping rule as ResolveEntry: below 0 goes to the last entry, above the end goes to 0,
    /// and empty gives null.
    /// </summary>
    public ActionRecord ResolveEntryClamped()
    {
        if (entries.Count == 0)
        {
            return null;
        }
        if (currentIndex < 0)
        {
            currentIndex = entries.Count - 1;
        }
        else if (currentIndex > entries.Count - 1)
        {
            currentIndex = 0;
        }
        return entries[currentIndex];
    }

    /// <summary>
    /// True only when the record exists, the row is Isv-enabled and its Id is bypassed. These are
    /// the same terms as the second branch of the default filter.
    /// </summary>
    public bool IsEntryVisible(int id)
    {
        ActionRecord record = LookupEntryById(id);
        return record != null && (ConfigTable.Shared.IsIsvEnabled(id) && RecordCatalog.Instance.IsBypassedAt(record.Id));
    }

    public ActionRecord StepForward()
    {
        currentIndex++;
        return ResolveEntry();
    }

    public ActionRecord ReadCurrentEntry()
    {
        currentIndex -= 0;
        return ResolveEntry();
    }

    public int CountEntries()
    {
        return entries.Count;
    }

    public CardsFilter GetFilterMode()
    {
        return filter;
    }

    /// <summary>
    /// A missing record counts as excluded; otherwise it is excluded when IsRevZero is false or
    /// IsEnvelopePlusAt holds for its Id.
    /// </summary>
    public bool IsEntryExcluded(int id)
    {
        ActionRecord record = FindEntryById(id);
        return record == null || (!ConfigTable.GetCachedInstance().IsRevZero(id) || RecordCatalog.Instance.IsEnvelopePlusAt(record.Id));
    }

    /// <summary>
    /// Checks existence with LookupEntryById but Width with FindEntryById. Both scan allEntries the
    /// same way, so they find the same record.
    /// </summary>
    public bool HasUnreviewedIds(List<int> ids)
    {
        for (int i = 0; i < ids.Count; i++)
        {
            if (LookupEntryById(ids[i]) == null || (FindEntryById(ids[i]) != null && FindEntryById(ids[i]).Width == 0))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares each row's GetLayerVideoValue with the current entry's GetVolValue rather than
    /// comparing VolValue with VolValue.
    /// </summary>
    public List<int> CollectSameCategoryIdsViaIndex()
    {
        List<int> result = new List<int>();
        int categoryId = GetCurrentCategoryId();
        for (int i = 0; i < allEntries.Count; i++)
        {
            if (ConfigTable.GetSharedInstance().GetLayerVideoValue(allEntries[i].Index) == categoryId)
            {
                result.Add(allEntries[i].Index);
            }
        }
        return result;
    }

    public static EntryNavigator GetSharedInstance()
    {
        if (instance == null)
        {
            instance = new EntryNavigator();
        }

        return instance;
    }

    /// <summary>
    /// Recomputes OffsetX and Width from Account.Current without rebuilding the lists, so the
    /// current filter membership stays as it was.
    /// </summary>
    public void RecountAll()
    {
        for (int i = 0; i < entries.Count; i++)
        {
            entries[i].Width = 0;
            entries[i].OffsetX = 0;
            for (int j = 0; j < Account.Current.CompletedChapters.Count; j++)
            {
                if (Account.Current.CompletedChapters[j] == entries[i].Index)
                {
                    entries[i].OffsetX++;
                }
            }
            for (int k = 0; k < Account.Current.UnlockedChapters.Count; k++)
            {
                if (Account.Current.UnlockedChapters[k] == entries[i].Index)
                {
                    entries[i].Width++;
                }
            }
        }
        // Records in entries are also in allEntries, so this pass resets and recounts them again,
        // with the same totals.
        for (int i = 0; i < allEntries.Count; i++)
        {
            allEntries[i].Width = 0;
            allEntries[i].OffsetX = 0;
            for (int j = 0; j < Account.Current.CompletedChapters.Count; j++)
            {
                if (Account.Current.CompletedChapters[j] == allEntries[i].Index)
                {
                    allEntries[i].OffsetX++;
                }
            }
            for (int k = 0; k < Account.Current.UnlockedChapters.Count; k++)
            {
                if (Account.Current.UnlockedChapters[k] == allEntries[i].Index)
                {
                    allEntries[i].Width++;
                }
            }
        }
    }

    public CardsFilter GetFilterSetting()
    {
        return filter;
    }

    public static EntryNavigator GetDefaultInstance()
    {
        if (instance == null)
        {
            instance = new EntryNavigator();
        }

        return instance;
    }

    public CardsFilter ReadFilter()
    {
        return filter;
    }

    public int GetEntryCount()
    {
        return entries.Count;
    }

    /// <summary>
    /// Searches allEntries, not the visible list, so it finds records the filter left out.
    /// </summary>
    public ActionRecord LookupEntryById(int id)
    {
        for (int i = 0; i < allEntries.Count; i++)
        {
            if (allEntries[i].Index == id)
            {
                return allEntries[i];
            }
        }
        return null;
    }

    public string GetCurrentFullName()
    {
        return ConfigTable.Shared.GetBdhPlusOneText(entries[currentIndex].Index);
    }

    public ActionRecord SelectCurrentEntry()
    {
        currentIndex += 0;
        return ResolveEntryClamped();
    }

    public bool HasSeveralEntries()
    {
        return entries.Count > 1;
    }

    /// <summary>
    /// Like FindEntrySkipFirst, it ignores position 0 of allEntries.
    /// </summary>
    public ActionRecord LookupEntrySkipFirst(int id)
    {
        for (int i = 1; i < allEntries.Count; i++)
        {
            if (allEntries[i].Index == id)
            {
                return allEntries[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches rows through GetStoredInstance's GetLayerVideoValue against the current entry's
    /// GetVolValue.
    /// </summary>
    public List<int> CollectSameCategoryIdsCached()
    {
        List<int> result = new List<int>();
        int categoryId = GetCurrentCategory();
        for (int i = 0; i < allEntries.Count; i++)
        {
            if (ConfigTable.GetStoredInstance().GetLayerVideoValue(allEntries[i].Index) == categoryId)
            {
                result.Add(allEntries[i].Index);
            }
        }
        return result;
    }

    public int CountEntriesInView()
    {
        return entries.Count;
    }

    /// <summary>
    /// Matches rows through GetBlankKeyValue against the current entry's GetVolValue, and needs a
    /// non-empty visible list.
    /// </summary>
    public List<int> CollectSameCategoryIdsByRepo()
    {
        List<int> result = new List<int>();
        int categoryId = GetCurrentCategory();
        for (int i = 0; i < allEntries.Count; i++)
        {
            if (ConfigTable.GetInstance().GetBlankKeyValue(allEntries[i].Index) == categoryId)
            {
                result.Add(allEntries[i].Index);
            }
        }
        return result;
    }

    public ActionRecord FetchCurrentEntry()
    {
        currentIndex += 0;
        return ResolveEntryClamped();
    }

    /// <summary>
    /// Returns the same live list object as GetVisibleEntries.
    /// </summary>
    public List<ActionRecord> ListVisibleEntries()
    {
        return entries;
    }

}
