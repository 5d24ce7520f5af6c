/*
 * Lazily builds one shared cache that maps slots 0–127 to story indices, read once from a
 * streaming JSON file. Both getters return the same array, where -1 marks slots the file leaves
 * unset.
 */
using System;
using SimpleJSON;

public class LookupTableCache
{
    private static LookupTableCache instance;

    private int[] storyIndices;

    public static LookupTableCache Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LookupTableCache();
                instance.LoadStoryIndexCache();
            }
            return instance;
        }
    }

    public int[] GetLookupTable23()
    {
        LoadStoryIndexCache();
        return storyIndices;
    }

    public int[] GetLookupTable45()
    {
        LoadStoryIndexCache();
        return storyIndices;
    }

    private void LoadStoryIndexCache()
    {
        try
        {
            // Once allocated, the array is never reloaded, so the getters' calls do nothing after
            // the first load.
            if (storyIndices != null)
            {
                return;
            }
            storyIndices = new int[128];
            for (int i = 0; i < storyIndices.Length; i++)
            {
                storyIndices[i] = -1;
            }
            JSONArray asArray = JSONNode.Parse(TextFileHelper.ReadStreamingFileTextRaw("firstAnthologyStoryIndexCache.json")).AsObject["indices"].AsArray;
            for (int j = 0; j < asArray.Count; j++)
            {
                JSONObject asObject = asArray[j].AsObject;
                int asInt = asObject["a"].AsInt;
                // Slots of 128 or more are skipped; for example {"a":130,"find":5} changes
                // nothing.
                if (asInt < storyIndices.Length)
                {
                    storyIndices[asInt] = asObject["find"].AsInt;
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged, not rethrown, so callers still get the array as far as it was
            // filled.
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
}
