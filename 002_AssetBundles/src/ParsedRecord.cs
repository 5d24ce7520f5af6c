/*
 * Copies values from a JSON object into this record; keys other than "type" are read only when
 * present, so missing keys keep earlier values.
 */
using System;
using SimpleJSON;

public class ParsedRecord
{
    public int Id;
    public int Version;
    public int Priority;
    /// <summary>
    /// Stays -1 unless the "c" key is present.
    /// </summary>
    public int Index = -1;
    public string Label = "";

    public void ParseBlock32(JSONObject json)
    {
        Id = json["type"].AsInt;
        if (json["h"] != null)
        {
            Version = json["h"].AsInt;
        }
        if (json["e"] != null)
        {
            Priority = json["e"].AsInt;
        }
        if (json["c"] != null)
        {
            Index = json["c"].AsInt;
        }
        try
        {
            if (json["msg64"] != null)
            {
                Label = AppUtilities.DecodeBase64Text(json["msg64"]);
            }
        }
        catch (Exception e)
        {
            // A failed decode clears the label instead of keeping an older value.
            Label = "";
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }
}
