/*
 * A MonoBehaviour that survives scene loads, waits for tracking consent, then starts the GalriNix
 * SDK, and otherwise forwards calls to GalriNix. Start launches a coroutine that checks
 * AppTrackingTransparency.CanStartIDFADependantSDKs() once per frame and calls setIsDebug(false)
 * and startSDK() once it returns true. Each Log method passes its own fixed label and the incoming
 * string to GalriNix.AFLog. Some Log methods and three of the on... callbacks also pass that
 * string to GalriNix.CallbackStringToDictionary. Each Dispatch method and SendEvent turns its
 * object dictionary into a string dictionary with one of three AppUtilities converters, then sends
 * it with GalriNix.sendEvent. The class keeps no fields, so every forwarding method runs on its
 * arguments alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalriNixSDK;

/// <summary>
/// Keeps itself alive across scenes and starts the attribution service only once tracking consent
/// allows it. The lowercase on... methods implement IGalriNixConversionData, so their names and
/// signatures must stay as they are. The other Log and Dispatch methods are plain public entry
/// points.
/// </summary>
public class GalriNixManagerUnity : MonoBehaviour,IGalriNixConversionData
{
	/// <summary>
	/// The value returned by CallbackStringToDictionary is thrown away, so this second call only
	/// matters for whatever it does inside GalriNix. LogEmptyAndParse and LogEmptyAndParseC have
	/// the same body.
	/// </summary>
	public void LogEmptyAndParseB(string data)
	{
		GalriNix.AFLog("", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	/// <summary>
	/// The Dispatch methods differ only in the converter they use. Kappa, Zeta, Alpha, Xi, Pi and
	/// Lambda use ToStringDictionaryC. Iota, Epsilon, Beta, Omicron, Delta and Theta use
	/// ToStringDictionaryA. Eta, Mu, Rho, Nu, Gamma and SendEvent use ToStringDictionaryB.
	/// </summary>
	public void DispatchEventKappa(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryC(eventValues));
	}
	public void LogDollarRu(string data)
	{
		GalriNix.AFLog("$ru", data);
	}
	/// <summary>
	/// The event name goes to sendEvent unchanged. Only the values pass through a converter, here
	/// ToStringDictionaryA.
	/// </summary>
	public void DispatchEventIota(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryA(eventValues));
	}
	/// <summary>
	/// This method only logs. LogPerAndParse uses the same "per" label and also calls
	/// CallbackStringToDictionary, so pick between them by whether parsing is wanted.
	/// </summary>
	public void LogPerOnly(string data)
	{
		GalriNix.AFLog("per", data);
	}
	public void DispatchEventEpsilon(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryA(eventValues));
	}
	public void DispatchEventZeta(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryC(eventValues));
	}
	/// <summary>
	/// The whole message text is the label, passed as the first AFLog argument. The caller's data
	/// is passed as the second argument and is not parsed.
	/// </summary>
	public void LogPurchaseManagerInit(string data)
	{
		GalriNix.AFLog("PurchaseManagerSteam.Initialize() - Unity Gaming Services not initialized.", data);
	}
	public void DispatchEventBeta(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryA(eventValues));
	}
	public void LogBody(string data)
	{
		GalriNix.AFLog("body", data);
	}
	public void DispatchEventAlpha(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryC(eventValues));
	}
	/// <summary>
	/// This method logs under "retry" and then hands the same unchanged string to
	/// CallbackStringToDictionary.
	/// </summary>
	public void LogRetryAndParse(string data)
	{
		GalriNix.AFLog("retry", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogGameModeOnOffState(string data)
	{
		GalriNix.AFLog("UpdateGameModeOnOffState", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogE(string data)
	{
		GalriNix.AFLog("e", data);
	}
	/// <summary>
	/// The label is a single carriage-return character written as the "\r" escape. Changing it to a
	/// literal line break would change the label AFLog receives.
	/// </summary>
	public void LogCarriageReturnAndParse(string data)
	{
		GalriNix.AFLog("\r", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogLightModeIntroBody1(string data)
	{
		GalriNix.AFLog("lightmodeintrobody1", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogOkOnly(string data)
	{
		GalriNix.AFLog("ok", data);
	}
	/// <summary>
	/// The label is one double-quote character, escaped inside the C# string.
	/// </summary>
	public void LogQuoteAndParse(string data)
	{
		GalriNix.AFLog("\"", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogStoryAdsProviderSuccess(string data)
	{
		GalriNix.AFLog("OnStoryAdsProviderAdSuccess", data);
	}
	public void DispatchEventOmicron(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryA(eventValues));
	}
	public void LogLobbyFireworksAutoHide(string data)
	{
		GalriNix.AFLog("OnLobbyStartFireworksEffectAutoHide", data);
	}
	public void LogSocialFriendIntro(string data)
	{
		GalriNix.AFLog("socialfriendintro", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void DispatchEventXi(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryC(eventValues));
	}
	public void LogAnthologiesDesc(string data)
	{
		GalriNix.AFLog("anthologiesdesc", data);
	}
	public void LogShowHideLayerError(string data)
	{
		GalriNix.AFLog("Error. ShowHideLayer(), environmentLayer ", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	/// <summary>
	/// This method has the same empty label and log-only body as LogEmptyOnlyB and LogEmptyOnlyC.
	/// </summary>
	public void LogEmptyOnly(string data)
	{
		GalriNix.AFLog("", data);
	}
	public void DispatchEventEta(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryB(eventValues));
	}
	/// <summary>
	/// This method has the same label and the same two calls as the onAppOpenAttribution callback
	/// further down.
	/// </summary>
	public void LogAppOpenAttributionParse(string data)
	{
		GalriNix.AFLog("onAppOpenAttribution", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogHtme(string data)
	{
		GalriNix.AFLog("htme", data);
	}
	public void LogApks(string data)
	{
		GalriNix.AFLog("apks", data);
	}
	public void LogPopupProfileUidInput(string data)
	{
		GalriNix.AFLog("OnPopupProfileUIDInputEndEdit", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogSfxChatNotification(string data)
	{
		GalriNix.AFLog("sfxchatnotification", data);
	}
	public void LogUpgradeToGiftCard(string data)
	{
		GalriNix.AFLog("upgradeToGiftCard", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogCharacterPrefix(string data)
	{
		GalriNix.AFLog("Character ", data);
	}
	public void LogDor(string data)
	{
		GalriNix.AFLog("dor", data);
	}
	public void LogTopAndParse(string data)
	{
		GalriNix.AFLog("top", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogPerAndParse(string data)
	{
		GalriNix.AFLog("per", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	/// <summary>
	/// SendEvent behaves the same as DispatchEventEta, Mu, Rho, Nu and Gamma, which all use
	/// ToStringDictionaryB.
	/// </summary>
	public void SendEvent(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryB(eventValues));
	}
	public void LogOkAndParse(string data)
	{
		GalriNix.AFLog("ok", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogEmptyOnlyC(string data)
	{
		GalriNix.AFLog("", data);
	}
	public void LogSocialDequeueRejectTitle(string data)
	{
		GalriNix.AFLog("socialdequeufrrejecttitle", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogLckOnly(string data)
	{
		GalriNix.AFLog("lck", data);
	}
	public void LogSig(string data)
	{
		GalriNix.AFLog("sig", data);
	}
	public void LogDollar(string data)
	{
		GalriNix.AFLog("$", data);
	}
	/// <summary>
	/// This interface callback only logs the failure string. Unlike onAppOpenAttribution, it never
	/// passes the string to CallbackStringToDictionary.
	/// </summary>
	public void onAppOpenAttributionFailure(string data)
	{
		GalriNix.AFLog("onAppOpenAttributionFailure", data);
	}
	public void DispatchEventMu(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryB(eventValues));
	}
	public void LogPAndParse(string data)
	{
		GalriNix.AFLog("p", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void DispatchEventRho(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryB(eventValues));
	}
	public void LogHideDisclaimer(string data)
	{
		GalriNix.AFLog("HideDisclaimerImpers", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void DispatchEventNu(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryB(eventValues));
	}
	public void LogE1pl(string data)
	{
		GalriNix.AFLog("$e1pl", data);
	}
	public void LogLkOnly(string data)
	{
		GalriNix.AFLog("lk", data);
	}
	public void LogCopyUidButton(string data)
	{
		GalriNix.AFLog("copyuidbtn", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogThmstr(string data)
	{
		GalriNix.AFLog("thmstr", data);
	}
	public void LogSpaceAndParse(string data)
	{
		GalriNix.AFLog(" ", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void DispatchEventPi(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryC(eventValues));
	}
	/// <summary>
	/// The conversion payload is logged and then given to CallbackStringToDictionary. The result is
	/// discarded here, so any use of it happens inside GalriNix.
	/// </summary>
	public void onConversionDataSuccess(string data)
	{
		GalriNix.AFLog("onConversionDataSuccess", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogPAndParseB(string data)
	{
		GalriNix.AFLog("p", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void DispatchEventDelta(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryA(eventValues));
	}
	public void DispatchEventTheta(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryA(eventValues));
	}
	public void DispatchEventGamma(string eventName, Dictionary<string, object> eventValues)
	{
		// calling AFInAppEvents and sending event to AF Server
		GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryB(eventValues));
	}
	public void LogMyPushNotif0(string data)
	{
		GalriNix.AFLog("mypnotif0", data);
	}
	public void LogStoryLoadError(string data)
	{
		GalriNix.AFLog("storyloaderr0", data);
	}
	public void LogAbsAndParse(string data)
	{
		GalriNix.AFLog("abs", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	/// <summary>
	/// The failure counterpart of onConversionDataSuccess only logs; its string is not parsed.
	/// </summary>
	public void onConversionDataFail(string data)
	{
		GalriNix.AFLog("onConversionDataFail", data);
	}
	/// <summary>
	/// This callback logs under its own method name and then parses the payload, the same way
	/// LogAppOpenAttributionParse does.
	/// </summary>
	public void onAppOpenAttribution(string data)
	{
		GalriNix.AFLog("onAppOpenAttribution", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogEmptyOnlyB(string data)
	{
		GalriNix.AFLog("", data);
	}
	public void LogOkOnlyB(string data)
	{
		GalriNix.AFLog("ok", data);
	}
	public void LogBlackAndParse(string data)
	{
		GalriNix.AFLog("black", data);
		GalriNix.CallbackStringToDictionary(data);
	}
	public void LogMid(string data)
	{
		GalriNix.AFLog("mid", data);
	}
	/// <summary>
	/// Unity calls Awake before Start, so the object is marked to survive scene loads before the
	/// waiting coroutine begins. A later scene change therefore does not destroy the object or stop
	/// its polling.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// The wait runs as a coroutine so that Start returns at once and the frame is not blocked
		// while consent is pending.
		StartCoroutine(WaitAndStartSdk());
	}

	/// <summary>
	/// If CanStartIDFADependantSDKs never returns true, the loop keeps yielding for as long as the
	/// object lives and the SDK is never started. If it is true on the first check, the SDK starts
	/// in the same Start call without waiting a frame.
	/// </summary>
	private IEnumerator WaitAndStartSdk(){
		while (!AppTrackingTransparency.CanStartIDFADependantSDKs())
		{
			// Each pass waits for the end of the current frame, so the consent check runs at most
			// once per frame.
			yield return new WaitForEndOfFrame();
		}
		// The coroutine ends after startSDK, so setIsDebug and startSDK run once per Start of this
		// component. Debug is set to false just before the start call.
		GalriNix.setIsDebug (false);
		GalriNix.startSDK ();
	}

    public void LogLckAndParse(string data)
    {
        GalriNix.AFLog("lck", data);
        GalriNix.CallbackStringToDictionary(data);
    }

    public void LogEmptyAndParse(string data)
    {
        GalriNix.AFLog("", data);
        GalriNix.CallbackStringToDictionary(data);
    }

    public void LogAsvAndParse(string data)
    {
        GalriNix.AFLog("asv", data);
        GalriNix.CallbackStringToDictionary(data);
    }

    /// <summary>
    /// This method uses ToStringDictionaryC, the same converter as Kappa, Zeta, Alpha, Xi and Pi.
    /// </summary>
    public void DispatchEventLambda(string eventName, Dictionary<string, object> eventValues)
    {
        GalriNix.sendEvent(eventName, AppUtilities.ToStringDictionaryC(eventValues));
    }

    /// <summary>
    /// The label starts with a comma and a space and is passed to AFLog exactly as written, so
    /// spacing inside the literal is part of the label.
    /// </summary>
    public void LogIndexSeparator(string data)
    {
        GalriNix.AFLog(", index:", data);
    }

    public void LogBulletSeparator(string data)
    {
        // The label is a bullet character with a space on each side, kept exactly as written.
        GalriNix.AFLog(" • ", data);
    }

    public void LogSocialFriendMatchTitle(string data)
    {
        GalriNix.AFLog("socialfriendmatchtitle", data);
        GalriNix.CallbackStringToDictionary(data);
    }

    public void LogNotificationBody(string data)
    {
        GalriNix.AFLog("Notification body", data);
        GalriNix.CallbackStringToDictionary(data);
    }

    /// <summary>
    /// This body matches LogEmptyAndParse and LogEmptyAndParseB: an empty label followed by a parse
    /// of the same string.
    /// </summary>
    public void LogEmptyAndParseC(string data)
    {
        GalriNix.AFLog("", data);
        GalriNix.CallbackStringToDictionary(data);
    }

    public void LogCollectableCardsDownloadFailed(string data)
    {
        GalriNix.AFLog("OnAllCollectableCardsDownloadFailed", data);
        GalriNix.CallbackStringToDictionary(data);
    }

    public void LogNewUserAddRequest(string data)
    {
        GalriNix.AFLog("newuseraddrequest2", data);
        GalriNix.CallbackStringToDictionary(data);
    }

    public void LogSocialAchievTypeDesc(string data)
    {
        GalriNix.AFLog("socialachievtypedesc", data);
        GalriNix.CallbackStringToDictionary(data);
    }

    /// <summary>
    /// Only logs; the data is not handed to CallbackStringToDictionary, unlike the neighbouring
    /// methods.
    /// </summary>
    public void LogBackendBasicSyncFailure(string data)
    {
        GalriNix.AFLog("BackendRequestType.basicSync, exception, failing safe:", data);
    }

    /// <summary>
    /// The label ends with a colon and a space, which is passed on as written. The data is logged
    /// and then parsed.
    /// </summary>
    public void LogStoryPopNotifications(string data)
    {
        GalriNix.AFLog("StoryNotificationsManager.PopNotifications(generic): ", data);
        GalriNix.CallbackStringToDictionary(data);
    }
}
