/*
 * Handles the result of an account-forget request, reported through two EventDispatcher events.
 * Listeners are added in OnEnable and removed in OnDisable, and the object survives scene loads.
 * On failure it hides the connecting animation and shows a generic error popup. On success, only
 * when Account.Current.HasPendingSave is true, it logs out of four sign-in services and shows a
 * popup that leads to RestartWithClearedProfile; otherwise success is handled as a failure.
 */
using UnityEngine;

public class AccountForgetManager : MonoBehaviour
{
	/// <summary>
	/// These names are the keys for both registering and unregistering, so they must match the
	/// names the sender dispatches.
	/// </summary>
	public const string onAccountForgetSuccess = "OnAccountForgetSuccess";

	public const string onAccountForgetException = "OnAccountForgetException";

	private void OnEnable()
	{
		EventDispatcher.Instance.RegisterListener(onAccountForgetSuccess, new UnityEngine.Events.UnityAction(OnAccountForgetSuccessReceived));
		EventDispatcher.Instance.RegisterListener(onAccountForgetException, new UnityEngine.Events.UnityAction(OnAccountForgetExceptionReceived));
	}

	private void OnAccountForgetExceptionReceived()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default
			.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default
			.GetDecodedTextByKeySelected("unknownerror"), LocalizedTextProvider.Default
			.GetDecodedTextByKeySelected("ok"), ViewId.popupBackendError, 0f, 28);
	}

	private void Start()
	{
	}

	/// <summary>
	/// The profile flag and quality level are set before RestartApp is called, so they are already
	/// in place when the restart runs.
	/// </summary>
	private void RestartWithClearedProfile()
	{
		Account.Current.DeleteAllData();
		SceneRestartManager.clearProfile = true;
		DeviceTierUtility.QualityLevel = BuildVariant.full;
		AppManager.Instance.RestartApp(true, false);
	}

	public AccountForgetManager()
	{
	}

	private void Awake()
	{
		// Keeping the object across scene loads lets it still get events dispatched after a scene
		// change.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void OnDisable()
	{
		// New delegates built from the same method on this object compare equal to the ones that
		// were registered.
		EventDispatcher.Instance.UnregisterHandler(onAccountForgetSuccess, new UnityEngine.Events.UnityAction(OnAccountForgetSuccessReceived));
		EventDispatcher.Instance.UnregisterHandler(onAccountForgetException, new UnityEngine.Events.UnityAction(OnAccountForgetExceptionReceived));
	}

	private void OnAccountForgetSuccessReceived()
	{
		CommonUserInterface.Instance.HideConnectingAnimation();
		// When this is false, a success event takes the same path as an exception.
		if (Account.Current.HasPendingSave)
		{
			AppleSignInManager.Instance.LogOut();
			FacebookManager.Instance.LogOut();
			GooglePlayServicesManager.Instance.LogOut();
			SteamSignInManager.Instance.LogOut();
			// The OK button and the close button both call the restart, so closing the popup
			// either way clears the profile.
			CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default
				.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default
				.GetDecodedTextByKeySelected("deleteprofilesuccess"), LocalizedTextProvider.Default
				.GetDecodedTextByKeySelected("ok"), new UnityEngine.Events.UnityAction(RestartWithClearedProfile), ViewId.popupBackendError, 0f, 28)
				.SetOnClickListenerButtonClose(new UnityEngine.Events.UnityAction(RestartWithClearedProfile));
		}
		else
		{
			OnAccountForgetExceptionReceived();
		}
	}
}
