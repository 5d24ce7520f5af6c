/*
 * Describes content as an identifier, an index, a percent, six component slots and a list of
 * extension names. It converts to and from a compact JSON object. ToJsonObject and LoadFromJson
 * share short keys and the "@" placeholder, so each reads what the other writes. The remaining
 * methods copy, query or edit the slots and extensions in place.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class ContentDescriptor
{
    public string Identifier = "";
    public int Index = 0;
    public int Percent = 0;
    /// <summary>
    /// An empty string marks an unused slot, and LoadFromJson resets the array to these six slots.
    /// </summary>
    public string[] Components = { "", "", "", "", "", "" };
    public List<string> Extensions = new List<string>();

    public JSONObject ToJsonObject()
    {
        JSONObject json = new JSONObject();
        // The identifier is written only when it is non-empty; LoadFromJson turns its absence back
        // into an empty string.
        if (Identifier.Length > 0)
            json["cid"] = Identifier;
        json["ind"] = Index.ToString();
        json["per"] = Percent.ToString();
        JSONArray components = new JSONArray();
        for (int i = 0; i < Components.Length; i++)
        {
            // Empty slots are written as "@" so every slot keeps its position in the array.
            if (Components[i].Length == 0)
                components.Add("@");
            else
                components.Add(Components[i]);
        }
        json["comp"] = components;
        // The "ext" key is omitted entirely when there are no extensions.
        if (Extensions.Count > 0)
        {
            JSONArray extensions = new JSONArray();
            for (int j = 0; j < Extensions.Count; j++)
                extensions.Add(Extensions[j]);
            json["ext"] = extensions;
        }
        return json;
    }
    public bool IsEmpty()
    {
        // Only components and extensions count, so a descriptor with just an identifier, index or
        // percent is still empty. A null slot throws, is logged, and the method then returns true.
        try
        {
            if (Extensions.Count > 0)
                return false;
            for (int i = 0; i < Components.Length; i++)
            {
                if (Components[i].Length > 0)
                    return false;
            }
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        return true;
    }
    /// <summary>
    /// The identifier is not copied, and extensions are appended to the current list instead of
    /// replacing it.
    /// </summary>
    public void CopyFrom(ContentDescriptor other)
    {
        Index = other.Index;
        Percent = other.Percent;
        for (int i = 0; i < other.Components.Length; i++)
            Components[i] = other.Components[i];
        for (int i = 0; i < other.Extensions.Count; i++)
            Extensions.Add(other.Extensions[i]);
    }
    /// <summary>
    /// Each non-empty slot loses any text from its first "+" onward and gets the suffix. With
    /// suffix "+blue", "hat+red" becomes "hat+blue" and "hat" also becomes "hat+blue". Empty slots
    /// stay empty, while every extension is suffixed and appended.
    /// </summary>
    public void CopyWithSuffix(ContentDescriptor other, string suffix)
    {
        for (int i = 0; i < other.Components.Length; i++)
        {
            string entry = other.Components[i];
            if (entry.Length > 0)
            {
                if (entry.Contains("+"))
                    entry = entry.Substring(0, entry.IndexOf("+"));
                entry += suffix;
            }
            Components[i] = entry;
        }
        for (int i = 0; i < other.Extensions.Count; i++)
        {
            string entry = other.Extensions[i];
            if (entry.Contains("+"))
                entry = entry.Substring(0, entry.IndexOf("+"));
            entry += suffix;
            Extensions.Add(entry);
        }
    }
    public bool HasComponent(string value)
    {
        // A null slot throws, is logged, and the search then returns false.
        try
        {
            for (int i = 0; i < Components.Length; i++)
            {
                if (Components[i].Equals(value))
                    return true;
            }
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        return false;
    }
    public void LoadFromJson(JSONObject json)
    {
        Identifier = json["cid"];
        if (Identifier == null)
            Identifier = "";
        Index = json["ind"].AsInt;
        // Percent is optional in the JSON and defaults to 0.
        Percent = 0;
        if (json["per"] != null)
            Percent = json["per"].AsInt;
        Components = new string[] { "", "", "", "", "", "" };
        if (json["comp"] != null)
        {
            JSONArray componentArray = json["comp"].AsArray;
            if (null != componentArray)
            {
                for (int i = 0; i < componentArray.Count; i++)
                {
                    Components[i] = componentArray[i];
                    // "@" becomes an empty slot again, undoing the placeholder that ToJsonObject
                    // writes.
                    if (Components[i].Equals("@"))
                        Components[i] = "";
                }
            }
        }
        // Extensions are cleared first, so loading replaces the list rather than merging into it.
        Extensions.Clear();
        if (json["ext"] != null)
        {
            JSONArray extensionArray = json["ext"].AsArray;
            for (int j = 0; j < extensionArray.Count; j++)
                Extensions.Add(extensionArray[j]);
        }
    }
    public void RemoveExtension(string value)
    {
        if (value == null || value.Length == 0)
            return;
        // After each removal the scan restarts from the front, so the loop ends only once no entry
        // matches, which removes every duplicate.
        bool goout = false;
        int i;
        do
        {
            goout = true;
            for (i = 0; i < Extensions.Count; i += 1)
            {
                if (Extensions[i].Equals(value))
                {
                    Extensions.RemoveAt(i);
                    goout = false;
                    break;
                }
            }
        }
        while (!goout);
    }
    /// <summary>
    /// Null or empty values and values already present are ignored, so this method adds no
    /// duplicates.
    /// </summary>
    public void AddExtensionOnce(string value)
    {
        if (value == null || value.Length == 0)
            return;
        for (int i = 0; i < Extensions.Count; i++)
        {
            if (Extensions[i].Equals(value))
                return;
        }
        Extensions.Add(value);
    }
    /// <summary>
    /// Behaves exactly like AddExtensionOnce: the value is appended at the end.
    /// </summary>
    public void AddExtensionFromStart(string value)
    {
        if (value == null || value.Length == 0)
            return;
        for (int i = 0; i < Extensions.Count; i++)
        {
            if (Extensions[i].Equals(value))
                return;
        }
        Extensions.Add(value);
    }
}
