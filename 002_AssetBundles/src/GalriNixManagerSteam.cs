/*
 * Keeps one GameObject alive across scene loads and gives it a set of public methods that each
 * take an event name and a dictionary of values. No shown method reads its arguments or changes
 * any state, so every call returns with no effect and the methods can be called in any order.
 * Awake is the only method with a body.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GalriNixManagerSteam : MonoBehaviour
{
    /// <summary>
    /// Every handler has this same signature, so any of them can be called with the same event name
    /// and value dictionary.
    /// </summary>
    public void OnConversionDataReceived(String eventName, Dictionary<string, object> eventValues) { }
    public void OnConversionDataFailed(String eventName, Dictionary<string, object> eventValues) { }
    public void OnAppOpenAttribution(String eventName, Dictionary<string, object> eventValues) { }
    public void OnAppOpenAttributionFailed(String eventName, Dictionary<string, object> eventValues) { }
    public void OnInAppEventSuccess(String eventName, Dictionary<string, object> eventValues) { }
    public void OnInAppEventFailed(String eventName, Dictionary<string, object> eventValues) { }
    public void OnDeepLinkReceived(String eventName, Dictionary<string, object> eventValues) { }
    public void OnDeepLinkFailed(String eventName, Dictionary<string, object> eventValues) { }
    public void OnSubscriptionVerified(String eventName, Dictionary<string, object> eventValues) { }
    public void OnSubscriptionFailed(String eventName, Dictionary<string, object> eventValues) { }
    public void OnPurchaseValidated(String eventName, Dictionary<string, object> eventValues) { }
    public void OnPurchaseFailed(String eventName, Dictionary<string, object> eventValues) { }
    public void OnRewardGranted(String eventName, Dictionary<string, object> eventValues) { }
    public void OnRewardFailed(String eventName, Dictionary<string, object> eventValues) { }
    /// <summary>
    /// SendEvent has the handlers' signature and, like them, forwards nothing and returns
    /// immediately.
    /// </summary>
    public void SendEvent(String eventName, Dictionary<string, object> eventValues) { }
    public void OnUninstallTokenSet(String eventName, Dictionary<string, object> eventValues) { }
    /// <summary>
    /// Unity calls Awake once when the component is created. Passing gameObject rather than this
    /// keeps the whole object, with every component on it, through scene changes. This only takes
    /// effect when the object sits at the root of the hierarchy.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    public void OnCustomEventTracked(String eventName, Dictionary<string, object> eventValues) { }
    public void OnCustomEventFailed(String eventName, Dictionary<string, object> eventValues) { }
    public void OnLocationTracked(String eventName, Dictionary<string, object> eventValues) { }
    public void OnLocationFailed(String eventName, Dictionary<string, object> eventValues) { }
}
