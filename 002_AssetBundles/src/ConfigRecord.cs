/*
 * Holds one live-event record parsed from JSON, including its type, ID, content index, extra data,
 * pooled start and end countdowns, flags and a language list. LoadLiveEventFromJson fills the
 * fields, and when the record is reused it keeps its existing timers rather than acquiring new
 * ones. The language-check methods match a Language name against Tags and differ only in what they
 * return when Tags is empty. The ReleaseCountersPart methods return both timers to PooledTimer
 * through different static calls and null the fields, so a later load acquires fresh timers.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class ConfigRecord
{
    public LiveEventReward Kind;

    public string Title;

    public int Sequence;

    public string Text;

    /// <summary>
    /// Filled from "endsInSeconds"; SecondaryRange below is filled from "startsInSeconds". Both are
    /// null until the first load and after any release method runs.
    /// </summary>
    public PooledTimer PrimaryRange;

    public PooledTimer SecondaryRange;

    public int Level;

    public int Slot;

    public bool IsEnabled;

    public bool IsVisible;

    public bool IsLocked;

    public int Priority;

    /// <summary>
    /// The defaults below stay in place when the matching optional JSON key is absent, because the
    /// loader only assigns these fields when their key exists.
    /// </summary>
    public string Prefix = "";

    public string Tags = "";

    public string Fallback = "-1";

    public string Suffix = "";

    public ConfigRecord() : base()
    {
    }

    /// <summary>
    /// Tags is matched by substring, not by delimited entry. With Tags "English,French", English
    /// gives true. An empty or null Tags gives false here.
    /// </summary>
    public bool HasTag(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return false;
        }
        return Tags.Contains(language.ToString());
    }

    public bool IsTagListed(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return false;
        }
        return Tags.Contains(language.ToString());
    }

    public void ReleaseCountersPart1()
    {
        // Each field is set to null right after its release, so this record no longer points at a
        // pooled instance. That null also makes LoadLiveEventFromJson acquire a new timer on its
        // next run.
        PooledTimer.ReleaseInstance(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.ReleaseInstance(SecondaryRange);
        SecondaryRange = null;
    }

    public bool TagMatches(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return false;
        }
        return Tags.Contains(language.ToString());
    }

    public bool HasTagFiltered(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return false;
        }
        return Tags.Contains(language.ToString());
    }

    /// <summary>
    /// Unlike HasTag, an empty or null Tags gives true here, so a record with no language list
    /// accepts every language.
    /// </summary>
    public bool AcceptsTag(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return true;
        }
        return Tags.Contains(language.ToString());
    }

    public bool ContainsTagValue(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return false;
        }
        return Tags.Contains(language.ToString());
    }

    public bool IsTagPresent(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return false;
        }
        return Tags.Contains(language.ToString());
    }

    public void ReleaseCountersPart2()
    {
        PooledTimer.ReleaseToPool(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.ReleaseToPool(SecondaryRange);
        SecondaryRange = null;
    }

    public void ReleaseCountersPart3()
    {
        PooledTimer.Release(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.ReleaseToPool(SecondaryRange);
        SecondaryRange = null;
    }

    public bool AllowsTag(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return true;
        }
        return Tags.Contains(language.ToString());
    }

    public void ReleaseCountersPart4()
    {
        PooledTimer.ReleaseInstance(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.ReleaseToPool(SecondaryRange);
        SecondaryRange = null;
    }

    /// <summary>
    /// Returns the single number in Text, or the first value from a comma-separated list. For
    /// example, "12" gives 12, and "5,7" gives element 0 of what ParseDelimitedInts returns for it.
    /// </summary>
    public int ParseIntOrCommaSplit()
    {
        try
        {
            if (Text != null && Text.Length > 0)
            {
                // Text without a comma goes straight to int.Parse. Non-numeric text throws there
                // and is handled by the catch below.
                return (!Text.Contains(",")) ? int.Parse(Text) : AppUtilities.ParseDelimitedInts(Text, ',')[0];
            }
            // Null or empty Text gives -1, the same result as a parse failure.
            return -1;
        }
        catch (Exception ex)
        {
            // Any exception is logged and swallowed, so callers only ever see -1 for bad input.
            AppUtilities.LogExceptionWithPrefix(ex);
            return -1;
        }
    }

    public bool PassesTagFilter(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return true;
        }
        return Tags.Contains(language.ToString());
    }

    public void ReleaseCountersPart5()
    {
        PooledTimer.ReleaseInstance(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.Release(SecondaryRange);
        SecondaryRange = null;
    }

    public void ReleaseCountersPart6()
    {
        PooledTimer.ReleaseToPool(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.Release(SecondaryRange);
        SecondaryRange = null;
    }

    public void ReleaseCountersPart7()
    {
        PooledTimer.ReleaseToPool(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.Release(SecondaryRange);
        SecondaryRange = null;
    }

    public bool AllowsTagListed(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return true;
        }
        return Tags.Contains(language.ToString());
    }

    public bool AllowsTagFlag(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return true;
        }
        return Tags.Contains(language.ToString());
    }

    public void ReleaseCountersPart8()
    {
        PooledTimer.ReleaseToPool(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.ReleaseToPool(SecondaryRange);
        SecondaryRange = null;
    }

    public bool HasTagMarker(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return false;
        }
        return Tags.Contains(language.ToString());
    }

    /// <summary>
    /// Checks whether id appears as a whole entry in a comma-separated Text. Null or empty Text
    /// gives false.
    /// </summary>
    public bool ContainsIdCsv(int id)
    {
        if (Text != null && Text.Length > 0)
        {
            if (!Text.Contains(","))
            {
                // Text without a comma must equal the id exactly. With "12", id 1 gives false.
                if (Text.Equals(id.ToString()))
                {
                    return true;
                }
                return false;
            }
            // The three tests cover an id in the middle, at the end or at the start of the list,
            // so only full entries match. With Text "3,14,5", id 14 matches ",14,". With "3,14",
            // id 4 fails because ",4" is not the ending and "4," is not the start.
            if (Text.Contains("," + id.ToString() + ",") || Text.EndsWith("," + id.ToString()) || Text.StartsWith(id.ToString() + ","))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public void ReleaseCountersPart10()
    {
        PooledTimer.ReleaseToPool(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.ReleaseToPool(SecondaryRange);
        SecondaryRange = null;
    }

    public void ReleaseCountersPart11()
    {
        PooledTimer.Release(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.Release(SecondaryRange);
        SecondaryRange = null;
    }

    public void ReleaseCountersPart12()
    {
        PooledTimer.Release(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.ReleaseInstance(SecondaryRange);
        SecondaryRange = null;
    }

    public bool AllowsTagMarker(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return true;
        }
        return Tags.Contains(language.ToString());
    }

    public void ReleaseCountersPart9()
    {
        PooledTimer.ReleaseInstance(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.ReleaseInstance(SecondaryRange);
        SecondaryRange = null;
    }

    public bool AllowsTagSet(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return true;
        }
        return Tags.Contains(language.ToString());
    }

    /// <summary>
    /// Assigns the required keys unconditionally. Each optional key is assigned only when present,
    /// so on a reused record an absent optional key keeps the value from an earlier load or the
    /// field default.
    /// </summary>
    public void LoadLiveEventFromJson(JSONObject json)
    {
        Kind = (LiveEventReward)((JSONNode)json)["eventType"].AsInt;
        Title = ((JSONNode)json)["liveEventId"];
        Sequence = ((JSONNode)json)["contentIndex"].AsInt;
        // If "extraData" is missing, Text keeps its previous value rather than being cleared.
        if (((JSONNode)json)["extraData"] != null)
        {
            Text = ((JSONNode)json)["extraData"];
        }
        Level = ((JSONNode)json)["priority"].AsInt;
        Slot = ((JSONNode)json)["featureCount"].AsInt;
        // The existing timer is reused and only its countdown is reset. A new timer is acquired
        // only when the field is null, which is the case on first load or after a release method.
        if (PrimaryRange == null)
        {
            PrimaryRange = PooledTimer.Acquire();
        }
        PrimaryRange.ResetCountdown(((JSONNode)json)["endsInSeconds"].AsInt);
        if (SecondaryRange == null)
        {
            SecondaryRange = PooledTimer.Acquire();
        }
        SecondaryRange.ResetCountdown(((JSONNode)json)["startsInSeconds"].AsInt);
        if (((JSONNode)json)["eventIsHidden"] != null)
        {
            // IsEnabled is given the value of the "eventIsHidden" key, and IsVisible below is
            // given "timerIsHidden". Code reading these fields gets the raw JSON booleans.
            IsEnabled = ((JSONNode)json)["eventIsHidden"].AsBool;
        }
        if (((JSONNode)json)["timerIsHidden"] != null)
        {
            IsVisible = ((JSONNode)json)["timerIsHidden"].AsBool;
        }
        if (((JSONNode)json)["secret"] != null)
        {
            Prefix = ((JSONNode)json)["secret"];
        }
        if (((JSONNode)json)["supportedLanguages"] != null)
        {
            Tags = ((JSONNode)json)["supportedLanguages"];
        }
        if (((JSONNode)json)["lowEndVersionAvailable"] != null)
        {
            IsLocked = ((JSONNode)json)["lowEndVersionAvailable"].AsBool;
        }
        // Fallback stays a string, and it stays "-1" unless this key is present.
        if (((JSONNode)json)["freePassIndex"] != null)
        {
            Fallback = ((JSONNode)json)["freePassIndex"];
        }
        if (((JSONNode)json)["useMessageV2Text"] != null)
        {
            // Priority is read with AsInt from this key.
            Priority = ((JSONNode)json)["useMessageV2Text"].AsInt;
        }
        if (((JSONNode)json)["openUrlOnClick"] != null)
        {
            Suffix = ((JSONNode)json)["openUrlOnClick"];
        }
    }

    public bool HasTagEntry(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return false;
        }
        return Tags.Contains(language.ToString());
    }

    public bool AllowsTagEntry(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return true;
        }
        return Tags.Contains(language.ToString());
    }

    public bool AllowsTagItem(Language language)
    {
        if (Tags == null || Tags.Length == 0)
        {
            return true;
        }
        return Tags.Contains(language.ToString());
    }

    /// <summary>
    /// Like the other release variants, this nulls both fields after handing them back, and calling
    /// LoadLiveEventFromJson again will acquire new timers.
    /// </summary>
    public void ReleaseCountersPart13()
    {
        PooledTimer.Release(PrimaryRange);
        PrimaryRange = null;
        PooledTimer.Release(SecondaryRange);
        SecondaryRange = null;
    }
}
