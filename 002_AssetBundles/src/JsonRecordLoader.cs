using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Holds the anthology descriptors loaded from the recommendation algorithm balance data.
/// </summary>
public class JsonRecordLoader
{
    /// <summary>
    /// Loaded anthology descriptors
    /// </summary>
    static List<AnthologyDescriptor> entries = new List<AnthologyDescriptor>();

    /// <summary>
    /// Gets the indices of the anthologies that reference the given one.
    /// </summary>
    /// <returns>The referencing anthology indices.</returns>
    /// <param name="anthologyIndex">Anthology index.</param>
    public static List<int> GetLinkedIdsA(int anthologyIndex)
    {
        // An entry never links to itself. An entry whose SequenceNumber and RequiredLevel both
        // equal the index is added twice. The result is empty when nothing matches.
        List<int> v = new List<int>();
        for (int j = 0; j < entries.Count; j++)
        {
            if (entries[j].AnthologyIndex != anthologyIndex)
            {
                if (entries[j].SequenceNumber == anthologyIndex)
                {
                    v.Add(entries[j].AnthologyIndex);
                }

                if (entries[j].RequiredLevel == anthologyIndex)
                {
                    v.Add(entries[j].AnthologyIndex);
                }
            }
        }
        return v;
    }

    /// <summary>
    /// Gets the indices of the anthologies that reference the given one.
    /// </summary>
    /// <returns>The referencing anthology indices.</returns>
    /// <param name="anthologyIndex">Anthology index.</param>
    public static List<int> GetLinkedIdsB(int anthologyIndex)
    {
        // Same rules as GetLinkedIdsA: self excluded, possible duplicate when both fields match,
        // empty list when nothing matches.
        List<int> v = new List<int>();
        for (int j = 0; j < entries.Count; j++)
        {
            if (entries[j].AnthologyIndex != anthologyIndex)
            {
                if (entries[j].SequenceNumber == anthologyIndex)
                {
                    v.Add(entries[j].AnthologyIndex);
                }

                if (entries[j].RequiredLevel == anthologyIndex)
                {
                    v.Add(entries[j].AnthologyIndex);
                }
            }
        }
        return v;
    }

    /// <summary>
    /// Gets the elements sorted (greater to lower).
    /// </summary>
    /// <returns>The elements sorted.</returns>
    public static List<AnthologyDescriptor> GetRankedEntriesE()
    {
        // Repeated max-pick with a linear Contains check, so the cost grows with the cube of the
        // entry count. On equal scores the lower position wins.
        List<AnthologyDescriptor> either = new List<AnthologyDescriptor>();
        for (int k = 0; k < entries.Count; ++k)
        {
            // Because the comparison is strict and starts at -1, entries scoring -1 or less are
            // never picked. The result can then be shorter than the entry list.
            float maxVal = -1f;
            int maxIndex = -1;
            for (int i = 0; i < entries.Count; ++i)
            {
                if (entries[i].Score > maxVal && !either.Contains(entries[i]))
                {
                    maxVal = entries[i].Score;
                    maxIndex = i;
                }
            }

            if (maxIndex >= 0)
            {
                either.Add(entries[maxIndex]);
            }
        }
        return either;
    }

    public static void PropagateFourthSelection(List<int> referenceIndices, List<int> selectedIndices, int contextValue)
    {
        //Filters from which we don't want to get any item
        List<int> filtersToAvoid = new List<int>();
        List<string> tagsToAvoid = new List<string>();
        //highest play time among all the anthologies, at least 1
        float maxPlayTime = 1f;
        for (int i = 0; i < entries.Count; ++i)
        {
            if (entries[i].PlayTime > maxPlayTime)
            {
                maxPlayTime = entries[i].PlayTime;
            }
        }
        //make sure we don't repeat any category
        for (int i = 0; i < selectedIndices.Count; ++i)
        {
            //get item from list of any item of the same category
            for (int j = 0; j < entries.Count; ++j)
            {
                //when we get the matching type, break it.
                if (entries[j].AnthologyIndex == selectedIndices[i])
                {
                    //we add the item filter
                    if (entries[j].PrimaryFilter != StoryFilter.filterNone)
                    {
                        if (!filtersToAvoid.Contains((int)entries[j].PrimaryFilter))
                        {
                            filtersToAvoid.Add((int)entries[j].PrimaryFilter);
                        }
                    }

                    //we add the item tag
                    if (entries[j].AuthTag != null && entries[j].AuthTag.Length > 0)
                    {
                        if (!tagsToAvoid.Contains(entries[j].AuthTag))
                        {
                            tagsToAvoid.Add(entries[j].AuthTag);
                        }
                    }

                    break;
                }
            }
        }
        // Every entry is rescored, including the selected ones. Ranking afterwards reads these
        // stored scores.
        for (int i = 0; i < entries.Count; ++i)
        {
            entries[i].ComputeScoreVariantFour(referenceIndices, filtersToAvoid, selectedIndices, tagsToAvoid, contextValue, maxPlayTime);
        }
    }

    /// <summary>
    /// Returns the first match, or null when the index is absent. Callers must check the result.
    /// </summary>
    public static AnthologyDescriptor FindEntryByIdF(int anthologyIndex)
    {
        for (int i = 0; i < entries.Count; ++i)
        {
            if (entries[i].AnthologyIndex == anthologyIndex)
            {
                return entries[i];
            }
        }
        AppUtilities.DiscardNoticeJ("SRABalance.GetAnthologyDesc() - returning null for anthology with index " + anthologyIndex.ToString());
        return null;
    }

    public JsonRecordLoader()
    {
    }

    /// <summary>
    /// It initializes the anthology descriptors with the json text file.
    /// It uses the SimpleJSON class to do the trick.
    /// </summary>
    public static void LoadAlgorithmBalanceRecords(TextAsset jsonFile, Language language, bool forceReload = false)
    {
		// Without forceReload, any data already loaded is kept, even if it came from another
		// language.
		if (forceReload) {ClearBalanceEntries();}

        if (HasEntriesC()) return;

        JSONNode jsonRoot = JSON.Parse(jsonFile.text);
        // The key is the prefix plus the capitalized language name. A missing key yields null and
        // falls into the else branch.
        JSONArray jsonAnthologies = jsonRoot["recommendationAlgorithmBalance" + AppUtilities.CapitalizeFirst(language.ToString())].AsArray;
        // The old list is replaced before the null check. A missing key therefore leaves the data
        // empty, and the next call parses the file again.
        entries = new List<AnthologyDescriptor>();
        if (null != jsonAnthologies)
        {
            for (int i = 0; i < jsonAnthologies.Count; ++i)
            {
                entries.Add(new AnthologyDescriptor());
                entries[entries.Count - 1].LoadFromJsonQuaternary(jsonAnthologies[i].AsObject);
            }
        }
        else
        {
            AppUtilities.DiscardNoticeJ("SRABalance.Initialize() - anthologiesArray is null.");
        }
    }

    /// <summary>
    /// Reset instance. It's safe to call it multiple times.
    /// </summary>
    public static void ClearBalanceEntries()
    {
        entries.Clear();
    }

    /// <summary>
    /// Gets the indices of the anthologies that reference the given one.
    /// </summary>
    /// <returns>The referencing anthology indices.</returns>
    /// <param name="anthologyIndex">Anthology index.</param>
    public static List<int> GetLinkedIdsG(int anthologyIndex)
    {
        List<int> v = new List<int>();
        for (int j = 0; j < entries.Count; j++)
        {
            if (entries[j].AnthologyIndex != anthologyIndex)
            {
                if (entries[j].SequenceNumber == anthologyIndex)
                {
                    v.Add(entries[j].AnthologyIndex);
                }

                if (entries[j].RequiredLevel == anthologyIndex)
                {
                    v.Add(entries[j].AnthologyIndex);
                }
            }
        }
        return v;
    }

    public static bool HasEntriesC()
    {
        // An empty list counts as not loaded, so a file whose array is empty is parsed again on
        // every call.
        return entries.Count > 0;
    }

    /// <summary>
    /// Gets the indices of the anthologies that reference the given one.
    /// </summary>
    /// <returns>The referencing anthology indices.</returns>
    /// <param name="anthologyIndex">Anthology index.</param>
    public static List<int> GetLinkedIdsI(int anthologyIndex)
    {
        List<int> v = new List<int>();
        for (int j = 0; j < entries.Count; j++)
        {
            if (entries[j].AnthologyIndex != anthologyIndex)
            {
                if (entries[j].SequenceNumber == anthologyIndex)
                {
                    v.Add(entries[j].AnthologyIndex);
                }

                if (entries[j].RequiredLevel == anthologyIndex)
                {
                    v.Add(entries[j].AnthologyIndex);
                }
            }
        }
        return v;
    }
}
