/*
 * Keeps a rolling history of up to sixteen strings plus one tag, with a single pending string that
 * any of the many setter methods overwrites. RollOverEmptyCapped commits the pending string to the
 * history and then clears it. The tag and history can be written to, or rebuilt from, a SimpleJSON
 * object under the keys "ssid" and "hist". The peer-copy methods take another log's tag and append
 * its entries. Every getter hands out the same internal list.
 */
using System.Collections.Generic;
using SimpleJSON;
public class EventLog
{
    /// <summary>
    /// An empty tag makes ToJsonSsidHist leave out the "ssid" key.
    /// </summary>
    public string Tag = "";
    /// <summary>
    /// Held oldest first. The MaxEntries cap is enforced only when RollOverEmptyCapped commits a
    /// new entry.
    /// </summary>
    private List<string> entries = new List<string>();
    /// <summary>
    /// Staged text that becomes an entry only through RollOverEmptyCapped; a later setter call
    /// replaces it without trace.
    /// </summary>
    private string pending = "";
    private const int MaxEntries = 16;
    public EventLog()
    {
    }
    public List<string> GetEntries()
    {
        // Returns the live list itself, so changes a caller makes show up in this log and in its
        // JSON output.
        return entries;
    }
    /// <summary>
    /// Overwrites Tag but appends the other log's entries after the existing ones without trimming,
    /// so 10 existing plus 10 copied gives 20 entries.
    /// </summary>
    public void ImportStateFrom(EventLog other)
    {
        Tag = other.Tag;
        for(int i = 0; i < other.entries.Count; i++)
        {
            entries.Add(other.entries[i]);
        }
    }
    public List<string> GetRecords()
    {
        return entries;
    }
    public void SetPending(string value)
    {
        pending = value;
    }
    /// <summary>
    /// Keys are written only when they have content, so an empty tag with two entries yields just
    /// {"hist":[...]}, and an empty log yields {}.
    /// </summary>
    public JSONObject ToJsonSsidHist()
    {
        JSONObject json = new JSONObject();
        if(Tag.Length > 0)
        {
            json["ssid"] = Tag;
        }
        if(entries.Count > 0)
        {
            JSONArray array = new JSONArray();
            for(int i = 0; i < entries.Count; i++)
            {
                array.Add(entries[i]);
            }
            json["hist"] = array;
        }
        return json;
    }
    public void SetDraft(string value)
    {
        pending = value;
    }
    public List<string> GetTrail()
    {
        return entries;
    }
    public List<string> GetJournal()
    {
        return entries;
    }
    public void SetBuffer(string value)
    {
        pending = value;
    }
    public void SetCurrentText(string value)
    {
        pending = value;
    }
    public List<string> GetLedger()
    {
        return entries;
    }
    public List<string> GetBacklog()
    {
        return entries;
    }
    public List<string> GetChronicle()
    {
        return entries;
    }
    public List<string> GetTimeline()
    {
        return entries;
    }
    public void SetInputText(string value)
    {
        pending = value;
    }
    public void SetWorkText(string value)
    {
        pending = value;
    }
    public void SetTempText(string value)
    {
        pending = value;
    }
    public void SetStagedText(string value)
    {
        pending = value;
    }
    public List<string> GetMemory()
    {
        return entries;
    }
    public List<string> GetTape()
    {
        return entries;
    }
    public List<string> GetTrace()
    {
        return entries;
    }
    public List<string> GetRoll()
    {
        return entries;
    }
    public void SetEntryText(string value)
    {
        pending = value;
    }
    public void SetNextText(string value)
    {
        pending = value;
    }
    public List<string> GetStack()
    {
        return entries;
    }
    public List<string> GetQueue()
    {
        return entries;
    }
    public void SetLiveText(string value)
    {
        pending = value;
    }
    /// <summary>
    /// Same effect as ImportStateFrom: the tag is replaced and the entries are appended without
    /// applying the cap.
    /// </summary>
    public void AppendStateFrom(EventLog other)
    {
        Tag = other.Tag;
        for(int i = 0; i < other.entries.Count; i++)
        {
            entries.Add(other.entries[i]);
        }
    }
    public void SetActiveText(string value)
    {
        pending = value;
    }
    public List<string> GetSequence()
    {
        return entries;
    }
    /// <summary>
    /// Example: with 16 entries and pending "x", index 0 is dropped and "x" is added, so the count
    /// stays at 16. An empty pending string adds nothing, yet it is still reset.
    /// </summary>
    public void RollOverEmptyCapped() 
	{
		if(pending.Length > 0)
		{
			if(entries.Count >= MaxEntries)
			{
				// Removing index 0 shifts the list down by one, discarding the oldest entry.
				entries.RemoveAt(0);
			}
			entries.Add(pending);
		}
		pending = "";
	}
    public void SetRawText(string value)
    {
        pending = value;
    }
    public List<string> GetRun()
    {
        return entries;
    }
    public void SetWipText(string value)
    {
        pending = value;
    }
    public void SetScratchText(string value)
    {
        pending = value;
    }
    public List<string> GetSheet()
    {
        return entries;
    }
    public void SetHoldText(string value)
    {
        pending = value;
    }
    public List<string> GetBook()
    {
        return entries;
    }
    public void SetQueuedText(string value)
    {
        pending = value;
    }
    public void SetSlotText(string value)
    {
        pending = value;
    }
    public void SetCaptureText(string value)
    {
        pending = value;
    }
    public void SetRecordText(string value)
    {
        pending = value;
    }
    public void SetWindowText(string value)
    {
        pending = value;
    }
    public List<string> GetLines()
    {
        return entries;
    }
    /// <summary>
    /// Replaces the tag and appends the peer's entries to the existing ones, like the other
    /// peer-copy methods.
    /// </summary>
    public void LoadPeerState(EventLog other)
    {
        Tag = other.Tag;
        for(int i = 0; i < other.entries.Count; i++)
        {
            entries.Add(other.entries[i]);
        }
    }
    /// <summary>
    /// Replaces state rather than merging it: the tag resets first, so a missing "ssid" leaves it
    /// empty. No cap is applied here, and each later commit removes only one entry, so a loaded
    /// history of 20 stays at 20.
    /// </summary>
    public void LoadJsonSsidHist(JSONObject node) 
	{
		Tag = "";
		if(node["ssid"] != null)
		{
			Tag = (string)node["ssid"];
		}
		entries.Clear();
		if(node["hist"] != null)
		{
			// The null check covers a "hist" value that is present but is not a JSON array.
			JSONArray items = node["hist"].AsArray;
			if(null != items)
			{
				for(int i = 0; i < items.Count; i++)
				{
					entries.Add((string)items[i]);
				}
			}
		}
	}
    public void SetFieldText(string value)
    {
        pending = value;
    }
    /// <summary>
    /// Appends the peer's entries after any existing ones, with no cap applied.
    /// </summary>
    public void SeedFromPeer(EventLog other)
    {
        Tag = other.Tag;
        for(int i = 0; i < other.entries.Count; i++)
        {
            entries.Add(other.entries[i]);
        }
    }
    public List<string> GetChain()
    {
        return entries;
    }
    public List<string> GetSeries()
    {
        return entries;
    }
    public void SetTokenText(string value)
    {
        pending = value;
    }
    public void SetMarkText(string value)
    {
        pending = value;
    }
    public void SetTagText(string value)
    {
        pending = value;
    }
    public List<string> GetSteps()
    {
        return entries;
    }
    public void SetPayloadText(string value)
    {
        pending = value;
    }
    public List<string> GetNotes()
    {
        return entries;
    }
    public void SetCursorText(string value)
    {
        pending = value;
    }
    public void SetLabelText(string value)
    {
        pending = value;
    }
    /// <summary>
    /// Despite its name, it does not clear existing entries before appending the peer's.
    /// </summary>
    public void RestoreFromPeer(EventLog other)
    {
        Tag = other.Tag;
        for(int i = 0; i < other.entries.Count; i++)
        {
            entries.Add(other.entries[i]);
        }
    }
    public List<string> GetPast()
    {
        return entries;
    }
    public void SetNoteText(string value)
    {
        pending = value;
    }
    public void SetStringText(string value)
    {
        pending = value;
    }
    public void SetValueText(string value)
    {
        pending = value;
    }
    public void SetFreeText(string value)
    {
        pending = value;
    }
    /// <summary>
    /// Returns the internal list itself, not a copy.
    /// </summary>
    public List<string> GetHistoryCopy()
    {
        return entries;
    }
}
