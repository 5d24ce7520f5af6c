/*
 * Watches for the application regaining focus and, after more than 15 seconds away, starts a basic
 * backend sync, but only while sync is enabled and no asset, backend or connection work is
 * running. The sync shows a connecting animation and reports back through the named events this
 * component listens to while enabled. On success, any positive diamond or energy balance is
 * announced in a popup or passed on as a currency-update event. The static Activate, Deactivate
 * and Restore methods switch the focus sync on and off.
 */
using System;
using System.Collections;
using UnityEngine;

public class ApplicationFocusManager : MonoBehaviour
{
	public const string onApplicationFocusBasicSyncStart = "OnApplicationFocusBasicSyncStart";

	public const string onApplicationFocusBasicSyncSuccess = "OnApplicationFocusBasicSyncSuccess";

	public const string onApplicationFocusBasicSyncEcxeption = "OnApplicationFocusBasicSyncEcxeption";

	public const string onApplicationFocusNeedToUpdateCurrency = "OnApplicationFocusNeedToUpdateCurrency";

	private static ApplicationFocusManager mInstance;

	private static bool mlIsActive = false;

	/// <summary>
	/// Saved state for Restore: -1 means nothing saved, 0 means it was inactive and 1 means it was
	/// active.
	/// </summary>
	private static int mlActivationStatusChanged = -1;

	/// <summary>
	/// Real time of the last focus change, whether focus was gained or lost.
	/// </summary>
	private static float mlPauseTimeLast = 0f;

	public static ApplicationFocusManager Instance
	{
		get
		{
			// The instance is found lazily and cached; if no component exists, a notice is passed
			// to AppUtilities and null is returned.
			if (!mInstance)
			{
				mInstance = UnityEngine.Object.FindObjectOfType(typeof(ApplicationFocusManager)) as ApplicationFocusManager;
				if (!mInstance)
				{
					AppUtilities.DiscardNoticeJ("There needs to be one active ApplicationFocusManager script on a GameObject in your scene.");
				}
			}
			return mInstance;
		}
	}

	public static void Activate()
	{
		mlActivationStatusChanged = -1;
		mlIsActive = true;
	}

	/// <summary>
	/// Only the first Deactivate since the last Activate or Restore saves the state, so repeated
	/// calls don't overwrite it. Example: while active, two Deactivate calls both leave the saved
	/// value at 1, and Restore turns the sync back on.
	/// </summary>
	public static void Deactivate()
	{
		if (mlActivationStatusChanged < 0)
		{
			if (!mlIsActive)
			{
				mlActivationStatusChanged = 0;
			}
			else
			{
				mlActivationStatusChanged = 1;
			}
		}
		mlIsActive = false;
	}

	public static void Restore()
	{
		// With nothing saved (-1), the current flag is left unchanged.
		if (mlActivationStatusChanged == 0)
		{
			mlIsActive = false;
		}
		else if (mlActivationStatusChanged == 1)
		{
			mlIsActive = true;
		}
		mlActivationStatusChanged = -1;
	}

	private void Awake()
	{
		// The object survives scene loads, so the static state and event listeners persist across
		// scenes.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
		mlPauseTimeLast = Time.realtimeSinceStartup;
	}

	private void OnApplicationFocus(bool pIsFocus)
	{
		// Example: focus is lost at 100 s and regained at 120 s, giving 20 s; since 20 > 15, the
		// sync starts if the other checks pass.
		float secondsSincePause = Time.realtimeSinceStartup - mlPauseTimeLast;
		if (pIsFocus && mlIsActive && secondsSincePause > 15f && !AssetsManager.Instance.IsBusy() && !App42Manager.Instance.IsBusy() && !CommonUserInterface.Instance.ConnectionAnimationEnabled())
		{
			StartCoroutine(ForceBasicSyncParallel());
		}
		// Updated on every focus event, so the next focus gain measures from the most recent loss.
		mlPauseTimeLast = Time.realtimeSinceStartup;
	}

	public void ForceBasicSync()
	{
		// Unlike the focus path, this skips both the active flag and the 15-second check.
		if (!AssetsManager.Instance.IsBusy() && !App42Manager.Instance.IsBusy() && !CommonUserInterface.Instance.ConnectionAnimationEnabled())
		{
			StartCoroutine(ForceBasicSyncParallel());
		}
	}

	private IEnumerator ForceBasicSyncParallel()
	{
		CommonUserInterface.Instance.ShowConnectingAnimationTopWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("serversync"), 128);
		// The animation stays visible for one second before the request is sent.
		yield return new WaitForSeconds(1f);
		EventDispatcher.Instance.Dispatch("OnApplicationFocusBasicSyncStart", 0f);
		// The success and failure event names are the ones registered in OnEnable, so results
		// reach this component only while it is enabled.
		BackendOperationsManager.Instance.RequestBasicSync("OnApplicationFocusBasicSyncSuccess", "OnApplicationFocusBasicSyncEcxeption", SceneLobbyManager2.lobbyIsActive);
	}

	private void OnApplicationFocusBasicSyncSuccess()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		int diamondBalance = Account.Current.GetNetBalance(CurrencyType.hardCurrency);
		int energyBalance = Account.Current.GetNetBalance(CurrencyType.energy);
		if (!CommonUserInterface.Instance.AnyGenericPopupIsActive())
		{
			// With no positive balance, nothing is shown and no event is dispatched.
			if (diamondBalance <= 0 && energyBalance <= 0)
			{
				return;
			}
			if (diamondBalance > 0 && energyBalance > 0)
			{
				// Both popup callbacks dispatch the currency-update event, so it fires however the
				// popup is closed.
				CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("youreceived"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnApplicationFocusNeedToUpdateCurrencyDelayed, OnApplicationFocusNeedToUpdateCurrencyDelayed, ViewId.popupPurchaseSuccess, 0f).ShowDiamondsAndEnergy(diamondBalance, energyBalance);
			}
			else if (diamondBalance > 0)
			{
				CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("youreceived"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnApplicationFocusNeedToUpdateCurrencyDelayed, OnApplicationFocusNeedToUpdateCurrencyDelayed, ViewId.popupPurchaseSuccess, 0f).ShowDiamonds(diamondBalance);
			}
			else if (energyBalance > 0)
			{
				CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("youreceived"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnApplicationFocusNeedToUpdateCurrencyDelayed, OnApplicationFocusNeedToUpdateCurrencyDelayed, ViewId.popupPurchaseSuccess, 0f).ShowEnergy(energyBalance);
			}
		}
		else if (diamondBalance > 0 || energyBalance > 0)
		{
			EventDispatcher.Instance.Dispatch("OnApplicationFocusNeedToUpdateCurrency", 0f);
		}
	}

	private void OnApplicationFocusBasicSyncEcxeption()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
	}

	private void OnApplicationFocusNeedToUpdateCurrencyDelayed()
	{
		EventDispatcher.Instance.Dispatch("OnApplicationFocusNeedToUpdateCurrency", 0f);
	}

	private void OnEnable()
	{
		// Each registration here must match an unregistration in OnDisable.
		EventDispatcher.Instance.RegisterListener("OnApplicationFocusBasicSyncSuccess", OnApplicationFocusBasicSyncSuccess);
		EventDispatcher.Instance.RegisterListener("OnApplicationFocusBasicSyncEcxeption", OnApplicationFocusBasicSyncEcxeption);
	}

	private void OnDisable()
	{
		EventDispatcher.Instance.UnregisterHandler("OnApplicationFocusBasicSyncSuccess", OnApplicationFocusBasicSyncSuccess);
		EventDispatcher.Instance.UnregisterHandler("OnApplicationFocusBasicSyncEcxeption", OnApplicationFocusBasicSyncEcxeption);
	}

	private void OnDestroy()
	{
		// The cache is cleared only if it points to this object, so another live instance stays
		// cached.
		if (mInstance == this)
		{
			mInstance = null;
		}
	}
}
