/*
 * Parses a JSON array of row objects into per-language string columns plus a parallel list of row
 * ids, then answers lookups by row index or by id. LoadByIdColumn must run first: it fills 32
 * columns, indexed by the Language value cast to int, and each row adds one entry to every column
 * and its "id" to keys. Position i in any column and keys[i] therefore describe the same row.
 * Every lookup catches and logs exceptions, such as null columns before loading, and falls back to
 * false or a "_not_found" string.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class JsonColumnStore
{
    /// <summary>
    /// One list per Language value; length 32 after loading, with every list holding one entry per
    /// JSON row.
    /// </summary>
    private List<string>[] columns;

    /// <summary>
    /// Row ids kept in JSON order and parallel to each column, so an id's index here is its row
    /// index.
    /// </summary>
    private List<string> keys;
    private string containerName;


   

    public bool HasEntry(int index, Language language)
    {
        try
        {
            if (index >= 0 && index < columns[(int)language].Count)
            {
                return true;
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        return false;
    }

    public string GetEntryByName(string key, Language language)
    {
        try
        {
            // The lowercased key is tried first, then the key exactly as given, so a request for
            // "Title" finds a stored "title" or, failing that, "Title".
            int index = keys.IndexOf(key.ToLower());

            if (index >= 0 && index < columns[(int)language].Count)
            {
                return columns[(int)language][index];
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }

        try
        {
            int index = keys.IndexOf(key);

            if (index >= 0 && index < columns[(int)language].Count)
            {
                return columns[(int)language][index];
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }

        // For example, a missing "intro" returns "intro_not_found" rather than null.
        return key + "_not_found";
    }

    public string GetEntryOrNotFound(int index, Language language)
    {
        try
        {
            if (index >= 0 && index < columns[(int)language].Count)
            {
                return columns[(int)language][index];
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }

        // For example, index 5 with no entry returns "5_not_found".
        return index + "_not_found";
    }

    public bool HasEntryByName(string key, Language language)
    {
        try
        {
            int index = keys.IndexOf(key.ToLower());

            if (index >= 0 && index < columns[(int)language].Count)
            {
                return true;
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }

        try
        {
            int index = keys.IndexOf(key);

            if (index >= 0 && index < columns[(int)language].Count)
            {
                return true;
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }

        return false;
    }

    public void LoadByIdColumn(string json, string arrayName, string name = "")
    {
        containerName = name;

        // Earlier data is discarded before parsing; if parsing throws, the array's slots stay null
        // and later lookups log and return their fallbacks.
        columns = new List<string>[32];
        keys = new List<string>();

        try
        {
            SimpleJSON.JSONObject jsonObject = (SimpleJSON.JSONObject)SimpleJSON.JSONNode.Parse(json);

            for (int i = 0; i < 32; i++)
            {
                columns[i] = new List<string>();
            }

            for (int i = 0; i < jsonObject[arrayName].Count; i++)
            {
                // Reads each row's property whose name is the enum member's name, for Language
                // values up to 31.
                for (Language j = Language.en; (int)j < 32; j++)
                {
                    columns[(int)j].Add(jsonObject[arrayName][i][j.ToString()]);
                }

                // Ids are stored as they appear in the JSON, not lowercased, which is why the name
                // lookups try both forms.
                keys.Add(jsonObject[arrayName][i]["id"]);
            }

        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            UnityEngine.Debug.LogError("Could not parse string container json:" + name);
        }
    }

    /// <summary>
    /// Returns the name given to the last LoadByIdColumn call, empty by default.
    /// </summary>
    public string GetPrefix()
    {
        return containerName;
    }
}
