/*
 * Keeps a list of live event records built from a JSON array and answers whether an event is
 * present or currently active. Initialize releases and replaces any earlier records before loading
 * the new ones. A lazily cached static instance is found in the loaded scenes on first access, and
 * the object survives scene loads. Lookups match each record's Fallback value against the given
 * id.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class LiveEventsManager : MonoBehaviour {
    private static LiveEventsManager instance;
    [HideInInspector]
    public List<ConfigRecord> liveEvents = new List<ConfigRecord>();

    void OnEnable() {
    }
    /// <summary>
    /// Scans in list order, which is the JSON order from Initialize, and returns the first match or
    /// null.
    /// </summary>
    public ConfigRecord GetLiveEvent(string eventUniqueId) {

        for (int i = 0; i < liveEvents.Count; i++) {
            if (liveEvents[i].Fallback.Equals(eventUniqueId)) {
                return liveEvents[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Each array element is appended as an empty record and then loaded in place. An empty array
    /// leaves the list empty.
    /// </summary>
    public void Initialize(JSONArray json) {
        ClearLiveEvents();
        for (int i = 0; i < json.Count; i++) {
            liveEvents.Add(new ConfigRecord());
            liveEvents[liveEvents.Count - 1].LoadLiveEventFromJson(json[i].AsObject);
        }
    }
    /// <summary>
    /// Old records are released before the list is replaced, so a list returned earlier by
    /// GetLiveEvents still holds the released records.
    /// </summary>
    private void ClearLiveEvents() {
        for (int i = 0; i < liveEvents.Count; i++) {
            liveEvents[i].ReleaseCountersPart8();
        }
        liveEvents = new List<ConfigRecord>();
    }
    void OnDestroy() {
        ClearLiveEvents();
        // Only the cached instance clears the static field, so destroying another copy leaves the
        // cache unchanged.
        if (instance == this) {
            instance = null;
        }
    }
    void Awake() {
        DontDestroyOnLoad(this.gameObject);
    }
    public List<ConfigRecord> GetLiveEvents() {
        return liveEvents;
    }
   
    /// <summary>
    /// Uses the same id match as GetLiveEvent but ignores both ranges.
    /// </summary>
    public bool LiveEventActive(string eventUniqueId) {

        for (int i = 0; i < liveEvents.Count; i++) {
            if ((liveEvents[i].Fallback.Equals(eventUniqueId))) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A record counts when its Kind matches, PrimaryRange is unfinished or has more than 1
    /// remaining, and SecondaryRange is finished or has at most 1 remaining. A levelStage of -1
    /// skips the stage check, while 3 also requires ContainsIdCsv(3).
    /// </summary>
    public bool LiveEventActive(LiveEventReward eventType, int levelStage, int excludedType) {

        // The enum is compared as an int, so a matching excluded type returns false before any
        // record is read.
        if ((int)eventType == excludedType) {
            return false;
        }

        if (levelStage < 0) {
            for (int i = 0; i < liveEvents.Count; i++) {
                if (liveEvents[i].Kind == eventType) {
                    if (!liveEvents[i].PrimaryRange.IsFinished() || liveEvents[i].PrimaryRange.GetRemaining() > 1f) {
                        if (liveEvents[i].SecondaryRange.IsFinished() || liveEvents[i].SecondaryRange.GetRemaining() <= 1f) {
                            return true;
                        }
                    }
                }
            }
        }
        else {
            for (int i = 0; i < liveEvents.Count; i++) {
                if (liveEvents[i].Kind == eventType) {
                    if (!liveEvents[i].PrimaryRange.IsFinished() || liveEvents[i].PrimaryRange.GetRemaining() > 1f) {
                        if (liveEvents[i].SecondaryRange.IsFinished() || liveEvents[i].SecondaryRange.GetRemaining() <= 1f) {
                            if (liveEvents[i].ContainsIdCsv(levelStage)) {
                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }
    
    public static LiveEventsManager Instance {
        get {
            // Unity's bool test on objects is false for a destroyed object, so the cache is
            // searched again after it is destroyed. If nothing is found, a notice is sent and null
            // is returned.
            if (!instance) {
                instance = FindObjectOfType(typeof(LiveEventsManager)) as LiveEventsManager;
                if (!instance) {
                    AppUtilities.DiscardNoticeJ("There needs to be one active LiveEventsManager script on a GameObject in your scene.");
                }
            }

            return instance;
        }
    }
}
