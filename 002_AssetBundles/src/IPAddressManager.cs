using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

// This periodically fetches the IP address of the device and caches it for later.

public class IPAddressManager : MonoBehaviour {

    static bool enabled = false;
    static string cachedIpAddress = "";
    /// <summary>
    /// Last accepted address, returned by GetIpAddress. Invalidate and the hourly drop clear only
    /// cachedIpAddress, so this keeps the old value until a new fetch succeeds.
    /// </summary>
    static string tempIpAddress = "";

    // private members
    static float stopWatch = 0.0f; // used to drop the cached IP address every GameConfig2.HourInSeconds seconds
    static int freePassIndex = 0; // used to start one fetch on the next update
    static bool eventIsRunning = false; // is fetch coroutine running?
    static int refreshInstructionShiftIndex = 0; // shifts the first service that is asked
    // services asked for the ip address
    static List<string> m_ActionURLs = new List<string> {
        "https://checkip.amazonaws.com/",
        "https://ipv4.icanhazip.com/",
        "https://wtfismyip.com/text",
        "https://api.ipify.org/",
        "https://ipinfo.io/ip",
        "https://trackip.net/ip",
        "https://ipecho.net/plain",
        "https://ifconfig.co/ip"
    };

    /// <summary>
    /// A disabled manager counts as ready, so callers never wait on it.
    /// </summary>
    public static bool IsReady() {
        return (!enabled || cachedIpAddress.Length > 0);
    }

    public static void ActivateIpFetch() {
        enabled = true;
    }

    public static void DeactivateIpFetch() {
        enabled = false;
    }

    public static bool IsFetchLocked() {
        return eventIsRunning;
    }

    public static bool IsFetchActive() {
        return eventIsRunning;
    }

    public static bool HasValidIp() {
        return enabled && cachedIpAddress.Length > 0;
    }

    public static void UpdateIpFetchUrlsList(SimpleJSON.JSONArray jsonLoader) {
        // A null or empty array keeps the current service list.
        if (jsonLoader == null || jsonLoader.Count == 0) {
            return;
        }
        try {
            m_ActionURLs.Clear();
            for (int i = 0; i < jsonLoader.Count; i++) {
                m_ActionURLs.Add(jsonLoader[i]);
            }
        } catch (Exception) {
        }
    }

    public static void Disable() {
        enabled = false;
    }

    public static void Enable() {
        enabled = true;
    }

    public static string GetIpAddress() {
        return tempIpAddress;
    }

    public static bool IsBusy() {
        return eventIsRunning;
    }

    public static void RefreshOnce() {
        freePassIndex = 1;
    }

    // call this to force update cached ip address
    // true - refreshInstructionShiftIndex++;
    public static void Invalidate(bool refreshInstruction = false) {
        if (!eventIsRunning) { // don't interrupt fetching operation
            if (refreshInstruction) {
                refreshInstructionShiftIndex++;
            }
            cachedIpAddress = "";
        }
    }

    private static bool IsValidIpv4(string ip) {
        if (ip != null && ip.Length > 0) {
            if (ip.Contains(":")) {
                return false;
            }
            int dots = 0;
            for (int i = 0; i < ip.Length; i++) {
                if (ip[i] == '.') {
                    dots++;
                }
            }
            if (dots == 3) {
                return true;
            }
        }
        return false;
    }

    private string ParseIpFromResponse(string response) {
        string ip = "";
        response = response.Replace("\n", "");
        response = response.Replace("\r", "");
        if (!string.IsNullOrEmpty(response)) {
            // Keeps the last non-empty comma-separated field, so "a,b," yields "b".
            string[] parts = AppUtilities.SplitKeepEmptyB(response, ',');
            for (int i = parts.Length - 1; i >= 0; i--) {
                if (!string.IsNullOrEmpty(parts[i])) {
                    ip = parts[i];
                    break;
                }
            }
        }
        return ip;
    }

    private IEnumerator FetchRoutine() {
        if (!enabled) {
            yield break; // disabled by default, because this module sends requests to external servers
        }

        // Set only after the enabled check. While set, Invalidate and the hourly drop leave the
        // cache alone.
        eventIsRunning = true;

        for (int i = 0; i < m_ActionURLs.Count; ++i) {
            // Rotates the starting service. With 8 URLs and a shift of 2, the order is indices 2
            // to 7, then 0 and 1.
            string ActionURL = m_ActionURLs[((i + refreshInstructionShiftIndex) % m_ActionURLs.Count)];

            AppUtilities.IgnoreMessageA("UpdateExternalIpAddress() fetch from " + ActionURL);

            UnityWebRequest w = UnityWebRequest.Get(ActionURL);
            yield return w.SendWebRequest();

            if (w != null) {
                if (string.IsNullOrEmpty(w.error)) {
                    try {
                        if (!string.IsNullOrEmpty(w.downloadHandler.text)) {
                            cachedIpAddress = ParseIpFromResponse(w.downloadHandler.text);
                            if (!IsValidIpv4(cachedIpAddress)) {
                                cachedIpAddress = "";
                            }
                        }
                    } catch (System.Exception) {
                    }
                }
                w.Dispose();
                w = null;
            }

            if (cachedIpAddress.Length > 0) {
                tempIpAddress = cachedIpAddress;
                break;
            }

            // Waits one frame before asking the next service.
            yield return new WaitForEndOfFrame();
        }

        eventIsRunning = false;
    }

    // mono methods below
    private void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable() {
        RefreshOnce(); // request fetch once
    }

    private void Update() {

        // Counts even while disabled, so the first drop after enabling can come early.
        stopWatch += Time.deltaTime; // count to GameConfig2.HourInSeconds

        if (m_ActionURLs.Count == 0 || !enabled) {
            return; // no fetching options or disabled manager
        }

        // did timer finish
        if (stopWatch > GameConfig2.HourInSeconds) {
            if (!eventIsRunning) {
                cachedIpAddress = ""; // needs refreshing
                RefreshOnce();
            }
            // The timer restarts even while a fetch runs, so that hour's drop is skipped.
            stopWatch = 0.0f;
        }

        // freePass
        if (freePassIndex > 0) { // if > 0 then walk through the loop once
            --freePassIndex; // after loop is walked once and freePassIndex == 0, no additional actions will occur
            // A fetch starts only here, and only while a RefreshOnce pass is pending, so dropping
            // the cache hourly or on resume also requests a pass.
            if (cachedIpAddress.Length == 0 && !eventIsRunning) {
                StartCoroutine(FetchRoutine());
            }
        }
    }

    private void OnApplicationPause(bool pauseStatus) {
        if (!pauseStatus) {
            Invalidate(); // get updated Ip address after every resume from background
            RefreshOnce();
        }
    }
}
