/*
 * Keeps one save slot as three parts: a progress tracker, a player profile and cloud save data. It
 * moves them to and from a JSON object keyed "sslind", "hdr", "body" and, optionally, "pers".
 * LoadCoreState reads that layout and ExportFullState writes it. State.Snapshots serves as a mode
 * that the predicates test against 0 or 1. CaptureActiveFull stores an export in Data.Snapshot,
 * and the Apply methods later reload from it when the mode matches.
 */
using SimpleJSON;

public class SaveStateSync
{
    /// <summary>
    /// Written under "sslind" on export. On load it is replaced only if that key is present, so
    /// otherwise it keeps its prior value.
    /// </summary>
    public int SlotId;

    /// <summary>
    /// Read and written only when skipExtra is false. Loading uses LoadSaveVariant09 and export
    /// uses BuildSaveVariant07.
    /// </summary>
    public CloudSaveData Extra = new CloudSaveData();
    public ProgressTracker State = new ProgressTracker();
    public PlayerProfile Data = new PlayerProfile();

    /// <summary>
    /// True only for exactly 0. A value of 1 or 2 gives false.
    /// </summary>
    public bool IsStateIdle()
    {
        if (State.Snapshots != 0)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Pairs State.ClearPhaseTwo with Data.ResetProfile. ResetAll differs by calling
    /// State.ResetToDefaults instead.
    /// </summary>
    public void ResetAndFlush()
    {
        State.ClearPhaseTwo();
        Data.ResetProfile();
    }


    public void ResetAll()
    {
        State.ResetToDefaults();
        Data.ResetProfile();
    }


    /// <summary>
    /// True only for exactly 1, so a value of 2 fails both this check and IsStateIdle.
    /// </summary>
    public bool IsStateActive()
    {
        if (State.Snapshots != 1)
        {
            return false;
        }
        return true;
    }


    public bool IsStateIdleB()
    {
        if (State.Snapshots != 0)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Field initialisers run first, then LoadCoreState overwrites them. The JSON must hold "hdr"
    /// and "body".
    /// </summary>
    public SaveStateSync(JSONObject json, bool skipExtra)
    {
        LoadCoreState(json, skipExtra);
    }


    /// <summary>
    /// Reloads from the stored snapshot only when Snapshots is 1, with skipExtra true so Extra is
    /// left as is. Checkpoint becomes -1 whether or not the reload happens.
    /// </summary>
    public void ApplyActiveStateQuiet()
    {
        if (State.Snapshots == 1)
        {
            LoadCoreState(Data.Snapshot, true);
        }
        State.Checkpoint = -1;
    }


    public bool IsStateActiveB()
    {
        if (State.Snapshots != 1)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Same as ApplyActiveStateQuiet, but it requires Snapshots == 0 and also reloads Extra if the
    /// snapshot carries "pers".
    /// </summary>
    public void ApplyIdleState()
    {
        if (State.Snapshots == 0)
        {
            LoadCoreState(Data.Snapshot, false);
        }
        State.Checkpoint = -1;
    }


    public void ApplyActiveStateFull()
    {
        if (State.Snapshots == 1)
        {
            LoadCoreState(Data.Snapshot, false);
        }
        State.Checkpoint = -1;
    }


    public bool IsStateIdleF()
    {
        if (State.Snapshots != 0)
        {
            return false;
        }
        return true;
    }


    public void ResetIdleState()
    {
        State.ClearPhaseTwo();
        Data.ResetProfile();
    }


    /// <summary>
    /// State is reset first so that Data then copies from the already reset tracker, with the same
    /// flag passed to both.
    /// </summary>
    public void SetFlagBoth(bool fullReset)
    {
        State.ResetProgressAndPhase(fullReset);
        Data.CopyFromSnapshot(State, fullReset);
    }


    public bool IsStateActiveC()
    {
        if (State.Snapshots != 1)
        {
            return false;
        }
        return true;
    }


    public void ResetStateBlock()
    {
        State.ClearPhaseTwo();
        Data.ResetProfile();
    }


    public bool IsStateIdleC()
    {
        if (State.Snapshots != 0)
        {
            return false;
        }
        return true;
    }


    public bool IsStateActiveF()
    {
        if (State.Snapshots != 1)
        {
            return false;
        }
        return true;
    }


    public bool IsStateActiveD()
    {
        if (State.Snapshots != 1)
        {
            return false;
        }
        return true;
    }


    public void SetFlagNotified(bool fullReset)
    {
        State.ResetProgressAndPhase(fullReset);
        Data.CopyFromSnapshot(State, fullReset);
    }


    public void ResetStateFinal()
    {
        State.ClearPhaseTwo();
        Data.ResetProfile();
    }


    public void ResetStateAlt()
    {
        State.ClearPhaseTwo();
        Data.ResetProfile();
    }


    public bool IsStateIdleD()
    {
        if (State.Snapshots != 0)
        {
            return false;
        }
        return true;
    }


    public void SetFlagPending(bool fullReset)
    {
        State.ResetProgressAndPhase(fullReset);
        Data.CopyFromSnapshot(State, fullReset);
    }


    public void SetFlagRetry(bool fullReset)
    {
        State.ResetProgressAndPhase(fullReset);
        Data.CopyFromSnapshot(State, fullReset);
    }


    public bool IsStateActiveE()
    {
        if (State.Snapshots != 1)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Sets only SlotId. The three parts keep their freshly constructed defaults.
    /// </summary>
    public SaveStateSync(int slotId)
    {
        SlotId = slotId;
    }


    public void SetFlagDeferred(bool fullReset)
    {
        State.ResetProgressAndPhase(fullReset);
        Data.CopyFromSnapshot(State, fullReset);
    }


    public void ResetStateNow()
    {
        State.ClearPhaseTwo();
        Data.ResetProfile();
    }


    /// <summary>
    /// The export uses skipExtra true, so the stored snapshot has no "pers" key. A later
    /// ApplyIdleState or ApplyActiveStateFull with it therefore leaves Extra untouched. Snapshots
    /// is set only after the export is taken.
    /// </summary>
    public void CaptureActiveFull()
    {
        Data.Snapshot = ExportFullState(true);
        State.Snapshots = 1;
    }


    /// <summary>
    /// "sslind" is optional, but "hdr" and "body" are read unconditionally through AsObject. "pers"
    /// is read only when skipExtra is false and the key exists.
    /// </summary>
    public void LoadCoreState(JSONObject json, bool skipExtra)
    {
        if (json["sslind"] != null)
        {
            SlotId = json["sslind"].AsInt;
        }
        State.LoadFromJson(json["hdr"].AsObject);
        Data.LoadFromJson(json["body"].AsObject);
        if (!skipExtra && json["pers"] != null)
        {
            Extra.LoadSaveVariant09(json["pers"].AsObject);
        }
    }


    /// <summary>
    /// Builds a new object on each call. For example, skipExtra true yields three keys and false
    /// yields four.
    /// </summary>
    public SimpleJSON.JSONObject ExportFullState(bool skipExtra)
    {
        SimpleJSON.JSONObject tbits = new SimpleJSON.JSONObject();
        tbits.Add("sslind", SlotId);
        tbits.Add("hdr", State.ToJsonV3());
        tbits.Add("body", Data.ToJson());
        if (!skipExtra)
        {
            tbits.Add("pers", Extra.BuildSaveVariant07());
        }
        return tbits;
    }


    public void ResetStateBasic()
    {
        State.ClearPhaseTwo();
        Data.ResetProfile();
    }


    public bool IsStateActiveG()
    {
        if (State.Snapshots != 1)
        {
            return false;
        }
        return true;
    }


    public void SetFlagQueued(bool fullReset)
    {
        State.ResetProgressAndPhase(fullReset);
        Data.CopyFromSnapshot(State, fullReset);
    }


    public bool IsStateIdleE()
    {
        if (State.Snapshots != 0)
        {
            return false;
        }
        return true;
    }


    public bool IsStateActiveH()
    {
        if (State.Snapshots != 1)
        {
            return false;
        }
        return true;
    }


    public void SetFlagSilently(bool fullReset)
    {
        State.ResetProgressAndPhase(fullReset);
        Data.CopyFromSnapshot(State, fullReset);
    }


    public void SetFlagLogged(bool fullReset)
    {
        State.ResetProgressAndPhase(fullReset);
        Data.CopyFromSnapshot(State, fullReset);
    }


    public void ResetStateDeep()
    {
        State.ClearPhaseTwo();
        Data.ResetProfile();
    }
}
