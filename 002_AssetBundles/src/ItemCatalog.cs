/*
 * Builds a shared product list from a JSON array and keeps a second list ordered by each record's
 * EighthId value. LoadAndSortAscending fills both lists. The many getters hand out one of the two
 * lists, and the name lookups scan the unsorted one, so all of them depend on an earlier
 * successful load.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class ItemCatalog
{
    /// <summary>
    /// Null until the first non-empty load; each load replaces it with a new list.
    /// </summary>
    private List<ProductRecord> items;

    /// <summary>
    /// Holds the records from items in ascending EighthId order, but only those whose value is from
    /// 0 to 10000.
    /// </summary>
    private List<ProductRecord> sortedItems;

    private static ItemCatalog instance;

    public List<ProductRecord> GetSortedItems()
    {
        // Returns the live list, so a change made by one caller is seen by every other caller.
        return sortedItems;
    }

    public bool HasItems()
    {
        return items != null && items.Count > 0;
    }

    public bool HasEntries()
    {
        return items != null && items.Count > 0;
    }

    public void LoadAndSortAscending(JSONArray jsonArray)
    {
        // Null or empty input returns at once and keeps whatever an earlier load built.
        if (jsonArray == null || jsonArray.Count == 0)
        {
            return;
        }

        items = new List<ProductRecord>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            ProductRecord record = new ProductRecord();
            record.LoadAccountEntry(jsonArray[i].AsObject);
            items.Add(record);
        }

        int[] sortValues = new int[items.Count];
        for (int j = 0; j < items.Count; j++)
        {
            // Working copy of the keys; a slot already taken is set to -1 below so later passes
            // skip it.
            sortValues[j] = items[j].EighthId.GetValue();
        }

        sortedItems = new List<ProductRecord>();
        while (true)
        {
            // Each pass picks the smallest remaining key. Because the test is <=, ties go to the
            // later index: keys [5,3,5] give items 1, 2, 0. Keys above 10000 or below 0 are never
            // picked.
            int lowestValue = 10000;
            int lowestIndex = -1;
            for (int k = 0; k < sortValues.Length; k++)
            {
                if (sortValues[k] <= lowestValue && sortValues[k] >= 0)
                {
                    lowestValue = sortValues[k];
                    lowestIndex = k;
                }
            }

            // No key is left in range, so the sorted list is complete.
            if (lowestIndex < 0)
            {
                break;
            }

            sortedItems.Add(items[lowestIndex]);
            sortValues[lowestIndex] = -1;
        }
    }

    public List<ProductRecord> GetSortedEntries()
    {
        return sortedItems;
    }

    public List<ProductRecord> GetAllItems()
    {
        return items;
    }

    public List<ProductRecord> GetSortedList()
    {
        return sortedItems;
    }

    public List<ProductRecord> GetItemList()
    {
        return items;
    }

    public List<ProductRecord> GetAllEntries()
    {
        return items;
    }

    /// <summary>
    /// Created on first access; the public constructor still allows other instances.
    /// </summary>
    public static ItemCatalog Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ItemCatalog();
            }

            return instance;
        }
    }

    public ItemCatalog()
    {
    }

    public bool HasLoadedItems()
    {
        return items != null && items.Count > 0;
    }

    public List<ProductRecord> GetSortedView()
    {
        return sortedItems;
    }

    public List<ProductRecord> GetUnsortedItems()
    {
        return items;
    }

    public List<ProductRecord> GetSortedResults()
    {
        return sortedItems;
    }

    public List<ProductRecord> GetAllResults()
    {
        return items;
    }

    public List<ProductRecord> GetItemsSnapshot()
    {
        return items;
    }

    public List<ProductRecord> GetSortedSnapshot()
    {
        return sortedItems;
    }

    public List<ProductRecord> GetCatalogItems()
    {
        return items;
    }

    public ProductRecord FindFirstByName(string name)
    {
        // Throws if nothing has been loaded yet, since items is then null. Returns the first
        // record whose Title equals the name, or null.
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].Title.Equals(name))
            {
                return items[i];
            }
        }

        return null;
    }

    public List<ProductRecord> GetCatalogEntries()
    {
        return items;
    }

    public ProductRecord ResolveByName(string name)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].Title.Equals(name))
            {
                return items[i];
            }
        }

        return null;
    }

    public ProductRecord SearchByName(string name)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].Title.Equals(name))
            {
                return items[i];
            }
        }

        return null;
    }

    public List<ProductRecord> GetSortedOrder()
    {
        return sortedItems;
    }

    public List<ProductRecord> GetAllCatalogItems()
    {
        return items;
    }
}
