/*
 * A Unity component that survives scene loads and forwards analytics events to Firebase and,
 * optionally, to GalriNixManagerBridge. Start calls Initialize, which turns on Firebase collection
 * and sets the flag that LogEvent checks before calling Firebase. LogEvent can limit an event to
 * one send, remembered in PlayerPrefs keys built from the event's strings. Every public method
 * catches its own exceptions and logs them, so callers never see a failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

public class FirebaseAnalyticsManager : MonoBehaviour {

    /// <summary>
    /// Only Initialize sets this, after collection is enabled; LogEvent reads it to decide whether
    /// the Firebase call is made.
    /// </summary>
    private bool mIsInitialized = false;

    //////////////////////////////
    // Singleton pattern implementation
    private static FirebaseAnalyticsManager sharedInstance = null;

    /// <summary>
    /// Finds the scene's component on first access and caches it. If none exists, it logs a notice
    /// and returns null, so callers must handle a null result.
    /// </summary>
    public static FirebaseAnalyticsManager Instance {
        get {
            if (!sharedInstance) {
                sharedInstance = FindObjectOfType (typeof(FirebaseAnalyticsManager)) as FirebaseAnalyticsManager;
                if (!sharedInstance) {
                    AppUtilities.DiscardNoticeJ ("There needs to be one active FirebaseAnalyticsManager script on a GameObject in your scene.");
                }
            }
            return sharedInstance;
        }
    }

    void Awake() {
        // Keeps this object alive across scene loads, so the cached sharedInstance stays valid.
        DontDestroyOnLoad (gameObject);
    }

    void OnDestroy() {
        // Clears the cache only when this is the cached object, so destroying a second copy does
        // not drop the live one.
        if (sharedInstance == this) {
            sharedInstance = null;
        }
    }

    //////////////////////////////
    // Unity methods

    void Start () {
        try {
            Initialize ();
        } catch (Exception e) {
            Debug.LogError ("FirebaseAnalyticsManager.Start() exception:" + e.ToString ());
        }
    }

    //////////////////////////////
    // Public methods

    public bool IsInitialized() {
        return mIsInitialized;
    }

    // https://firebase.google.com/docs/analytics/unity/start
    public void LogEvent(bool sendVersionToGalriNix,
                         string screenName,
                         string eventName,
                         String eventLabel,
                         bool onlyOncePerOperation = false,
                         bool onlyOncePerUser = false) {
        try {
            try {
                if (onlyOncePerOperation) {
                    // Checked before anything is sent and marked only after the Firebase call
                    // returns, so an event whose Firebase call throws is retried on the next call;
                    // an GalriNix failure is caught separately and does not stop the mark. When
                    // both flags are set, the per-operation rule wins.
                    if (PlayerPrefs.HasKey (screenName + eventName + eventLabel)) {
                        return;
                    }
                } else if (onlyOncePerUser) {
                    // The per-user key leaves out the label. With screenName "Shop" and eventName
                    // "Open", the key is "ShopOpen", so once any label is marked, every label of
                    // that event is skipped.
                    if (PlayerPrefs.HasKey (screenName + eventName)) {
                        return;
                    }
                }

                // Before Start has run Initialize, Firebase is skipped, but GalriNix and the
                // once-only mark still go ahead.
                if (mIsInitialized) {
                    // Firebase gets one underscore-joined name with no parameters, for example
                    // "Shop_Open_A".
                    FirebaseAnalytics.LogEvent (screenName + "_" + eventName + "_" + eventLabel);
                }
                
                try {
                    if (sendVersionToGalriNix) {
                        // The dictionary is always empty, so GalriNix receives only the joined
                        // name.
                        Dictionary<string, object> eventValues = new Dictionary<string, object>();
                        GalriNixManagerBridge.Instance.SendEvent (screenName + "_" + eventName + "_" + eventLabel, eventValues);
                    }
                } catch (Exception e1) {
                    AppUtilities.LogExceptionWithPrefix(e1);
                }
                
                // Only the key's presence is checked, so the stored "1" is just a marker. Save
                // writes it to disk so the mark outlasts the session.
                if (onlyOncePerOperation) {
                    PlayerPrefs.SetString (screenName + eventName + eventLabel, "1");
                    PlayerPrefs.Save ();
                } else if (onlyOncePerUser) {
                    PlayerPrefs.SetString (screenName + eventName, "1");
                    PlayerPrefs.Save ();
                }
            } catch (Exception e2) {
                AppUtilities.LogExceptionWithPrefix(e2);
            }
        } catch (Exception e) {
            Debug.LogError ("FirebaseAnalyticsManager.LogEventInternal() exception:" + e.ToString ());
        }
    }

    public void LogTransaction (string productID, String localizedPriceString, string currencyCode, int quantity) {
        try {
            // The event name is fixed. The price string goes into both the price and value
            // parameters.
            FirebaseAnalytics.LogEvent (
                "in_app_purchase",
                new Parameter ("product_id", productID),
                new Parameter (FirebaseAnalytics.ParameterPrice, localizedPriceString),
                new Parameter (FirebaseAnalytics.ParameterValue, localizedPriceString),
                new Parameter (FirebaseAnalytics.ParameterCurrency, currencyCode),
                new Parameter (FirebaseAnalytics.ParameterQuantity, 1L)
                );
        } catch (Exception e) {
            Debug.LogError ("FirebaseAnalyticsManager.LogTransaction() exception:" + e.ToString ());
        }
    }

    public void LogScreen (string screenName) {
    }


    //////////////////////////////
    // Private methods

    // https://firebase.google.com/docs/analytics/unity/start
    private void Initialize () {
        try {
            // Makes repeated calls no-ops once collection has been enabled.
            if (mIsInitialized)
                return;

            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

            // Set only after the enable call returns. If that call throws, the flag stays false
            // and LogEvent keeps skipping Firebase.
            mIsInitialized = true;
        } catch (Exception e) {
            Debug.LogError ("FirebaseAnalyticsManager.Initialize() exception:" + e.ToString ());
        }
    }
}
