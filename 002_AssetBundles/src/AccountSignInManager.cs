/*
 * Runs account sign-in as a scene-persistent singleton by starting a provider login, then sending
 * the provider's user id to the backend and reacting to the outcome with popups and account
 * updates. StartSignInLogic stores the requested provider, the source (user or auto), an optional
 * fallback provider and a UI indent level. It then either asks the provider manager to log in or
 * skips straight to the backend step when the provider is already logged in. Provider and backend
 * results come back as named events registered in OnEnable, and each handler reads the stored
 * fields. ApplicationFocusManager is deactivated when sign-in starts and restored when most
 * outcome popups are shown.
 */
using UnityEngine;

public class AccountSignInManager : MonoBehaviour
{
    public const string onAccountSignInSuccess = "OnAccountSignInSuccess";
    private const string onAccountSignInRequestSuccess = "OnAccountSignInRequestSuccess";
    private const string onAccountSignInRequestException = "OnAccountSignInRequestException";

    void Awake()
    {
        // Keeps this object alive across scene loads, so sign-in state and event registrations
        // survive a scene change while a login is in progress.
        DontDestroyOnLoad(this.gameObject);
    }

    void OnEnable()
    {
        // Every provider's success event goes to one handler, which picks the user id source from
        // activeAccountSignInMethod rather than from which event fired.
        EventDispatcher.Instance.RegisterListener("OnFacebookLoginSuccess", OnAnyProviderLoginSuccess);
        EventDispatcher.Instance.RegisterListener("OnGooglePlayServicesLoginSuccess", OnAnyProviderLoginSuccess);
        EventDispatcher.Instance.RegisterListener("OnAppleLoginSuccess", OnAnyProviderLoginSuccess);
        EventDispatcher.Instance.RegisterListener("OnSteamLoginSuccess", OnAnyProviderLoginSuccess);
        EventDispatcher.Instance.RegisterListener("OnUserpassLoginSuccess", OnAnyProviderLoginSuccess);

        // All five provider failure events share one handler, so failure handling depends only on
        // the stored source and fallback.
        EventDispatcher.Instance.RegisterListener("OnFacebookLoginFailed", OnSignInFailure);
        EventDispatcher.Instance.RegisterListener("OnGooglePlayServicesLoginFailed", OnSignInFailure);
        EventDispatcher.Instance.RegisterListener("OnAppleLoginFailed", OnSignInFailure);
        EventDispatcher.Instance.RegisterListener("OnSteamLoginFailed", OnSignInFailure);
        EventDispatcher.Instance.RegisterListener("OnUserpassLoginFailed", OnSignInFailure);

        // These two private event names are also passed to RequestAccountSignIn, so the backend's
        // result is delivered back to this object through them.
        EventDispatcher.Instance.RegisterListener(onAccountSignInRequestSuccess, OnAccountSignInRequestSuccess);
        EventDispatcher.Instance.RegisterListener(onAccountSignInRequestException, OnAccountSignInRequestException);

        // Only the Facebook cancel event is registered; other providers have no cancel path here.
        EventDispatcher.Instance.RegisterListener("OnFacebookLoginCanceled", OnSignInCanceled);
    }

    void OnDisable()
    {
        // While the application is quitting, unregistering is skipped so EventDispatcher.Instance
        // is not touched during shutdown; OnApplicationQuit sets this flag first.
        if (AppManager.isQuitting)
        {
            return;
        }

        EventDispatcher.Instance.UnregisterHandler("OnFacebookLoginSuccess", OnAnyProviderLoginSuccess);
        EventDispatcher.Instance.UnregisterHandler("OnGooglePlayServicesLoginSuccess", OnAnyProviderLoginSuccess);
        EventDispatcher.Instance.UnregisterHandler("OnAppleLoginSuccess", OnAnyProviderLoginSuccess);
        EventDispatcher.Instance.UnregisterHandler("OnSteamLoginSuccess", OnAnyProviderLoginSuccess);
        EventDispatcher.Instance.UnregisterHandler("OnUserpassLoginSuccess", OnAnyProviderLoginSuccess);

        EventDispatcher.Instance.UnregisterHandler("OnFacebookLoginFailed", OnSignInFailure);
        EventDispatcher.Instance.UnregisterHandler("OnGooglePlayServicesLoginFailed", OnSignInFailure);
        EventDispatcher.Instance.UnregisterHandler("OnAppleLoginFailed", OnSignInFailure);
        EventDispatcher.Instance.UnregisterHandler("OnSteamLoginFailed", OnSignInFailure);
        EventDispatcher.Instance.UnregisterHandler("OnUserpassLoginFailed", OnSignInFailure);

        EventDispatcher.Instance.UnregisterHandler(onAccountSignInRequestSuccess, OnAccountSignInRequestSuccess);
        EventDispatcher.Instance.UnregisterHandler(onAccountSignInRequestException, OnAccountSignInRequestException);

        EventDispatcher.Instance.UnregisterHandler("OnFacebookLoginCanceled", OnSignInCanceled);
    }

    // Access this script
    private static AccountSignInManager _instance;
    /// <summary>
    /// Caches the first AccountSignInManager found in the scene on first access. If none exists, it
    /// reports a notice and returns null, so callers get null rather than a new instance.
    /// </summary>
    public static AccountSignInManager Instance { get { if (!_instance) { _instance = FindObjectOfType(typeof(AccountSignInManager)) as AccountSignInManager; if (!_instance) { AppUtilities.DiscardNoticeJ("There needs to be one active AccountSignInManager script on a GameObject in your scene."); } } return _instance; } }

    void OnDestroy()
    {
        // Clears the cache only when this object is the cached one, so destroying a duplicate does
        // not drop the live instance.
        if (_instance == this) { _instance = null; }
    }

    void OnApplicationQuit()
    {
        AppManager.isQuitting = true;
    }

    /// <summary>
    /// Provider currently being signed in. It can change during a sign-in: token with a non-user
    /// source becomes device, and a failure in auto mode switches it to the fallback.
    /// </summary>
    LoginProvider activeAccountSignInMethod;

    /// <summary>
    /// Provider to try once after an auto-mode provider failure; LoginProvider.none means no
    /// fallback is left.
    /// </summary>
    LoginProvider fallBackSource;

    /// <summary>
    /// Passed through to every connecting animation so the spinner is drawn at the caller's indent
    /// level, including on retries.
    /// </summary>
    byte indentLevel;

    // Accesor for private variable
    SyncMode accountSignInSource;

    /// <summary>
    /// Lets other code see whether the current or last sign-in was started by the user or
    /// automatically.
    /// </summary>
    public SyncMode GetSignInSource()
    {
        return accountSignInSource;
    }

    /// <summary>
    /// Entry point for a sign-in attempt and also the retry path, since OnSignInRetry calls it
    /// again with the stored fields. The stored values are overwritten on each call, so a new call
    /// replaces any fallback left from an earlier attempt.
    /// </summary>
    public void StartSignInLogic(LoginProvider accountSignInMethod, SyncMode accountSignInSource, LoginProvider fallBackSource, byte indentLevel = 0)
    {
        // Paired with the ApplicationFocusManager.Restore calls made when outcome popups are
        // shown.
        ApplicationFocusManager.Deactivate();

        this.indentLevel = indentLevel;

        this.fallBackSource = fallBackSource;

        activeAccountSignInMethod = accountSignInMethod;

        this.accountSignInSource = accountSignInSource;

        // Token sign-in shows no spinner here; for the user source the spinner appears only when
        // the backend request is sent in OnAnyProviderLoginSuccess.
        if (activeAccountSignInMethod != LoginProvider.token) { CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintsigning"), this.indentLevel); }

        if (activeAccountSignInMethod == LoginProvider.facebook)
        {
            // An already logged-in provider skips its own login, and the backend request is sent
            // at once. Otherwise LogIn is expected to raise the matching success, failure or
            // cancel event later.
            if (FacebookManager.Instance.IsLoggedIn())
            {
                OnAnyProviderLoginSuccess();
            }
            else
            {
                FacebookManager.Instance.LogIn();
            }
        }
        else if (activeAccountSignInMethod == LoginProvider.google)
        {
            if (GooglePlayServicesManager.Instance.IsLoggedIn())
            {
                OnAnyProviderLoginSuccess();
            }
            else
            {
                // Google is the only provider manager here that receives the sign-in source.
                GooglePlayServicesManager.Instance.LogIn(accountSignInSource);
            }
        }
        else if (activeAccountSignInMethod == LoginProvider.apple)
        {
            if (AppleSignInManager.Instance.IsLoggedIn())
            {
                OnAnyProviderLoginSuccess();
            }
            else
            {
                AppleSignInManager.Instance.LogIn();
            }
        }
        else if (activeAccountSignInMethod == LoginProvider.steam)
        {
            if (SteamSignInManager.Instance.IsLoggedIn())
            {
                OnAnyProviderLoginSuccess();
            }
            else
            {
                SteamSignInManager.Instance.LogIn();
            }
        }
        else if (activeAccountSignInMethod == LoginProvider.token)
        {
            // Token sign-in goes through the user/password manager only when the user started it.
            if (accountSignInSource == SyncMode.user)
            {
                if (UserpassSignInManager.Instance.IsLoggedIn())
                {
                    OnAnyProviderLoginSuccess();
                }
                else
                {
                    UserpassSignInManager.Instance.LogIn();
                }
            }
            else
            {
                // With the auto source, token is replaced by device sign-in, so an automatic
                // attempt never needs typed credentials.
                AppUtilities.DiscardNoticeJ("AccountSignInManager.StartSignInLogic() - AccountSignInMethod.token sign in method not supported for auto source, falling back to device id.");

                activeAccountSignInMethod = LoginProvider.device;

                // The backend request is sent first and the spinner is shown afterwards, because
                // the token check at the top of this method skipped it.
                OnAnyProviderLoginSuccess();

                CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintsigning"), this.indentLevel);
            }
        }
        else if (activeAccountSignInMethod == LoginProvider.device)
        {
            OnAnyProviderLoginSuccess();
        }
        else
        {
            // Any other provider value only reports a notice; no event is raised, so the spinner
            // shown above stays up.
            AppUtilities.DiscardNoticeJ("AccountSignInManager.StartSignInLogic() - sign in method not implemented.");
        }
    }

    /// <summary>
    /// Shared second stage, reached either from a provider success event or directly when the
    /// provider was already logged in. It sends the stored provider's user id to the backend
    /// together with the two result event names.
    /// </summary>
    private void OnAnyProviderLoginSuccess()
    {
        // Cached backend request data is cleared before every sign-in request, so results from an
        // earlier account are not reused.
        BackendOperationsManager.Instance.CleanCachedRequestsData();

        if (activeAccountSignInMethod == LoginProvider.facebook)
        {
            // Sign in using app42, or register if this is the first time 
            if (BackendOperationsManager.Instance.IsAccountSignInDataValid(FacebookManager.Instance.GetUserId(), activeAccountSignInMethod))
            {
                // Facebook is the only provider whose id is validated first. An invalid id goes
                // straight to the exception handler without calling the backend.
                BackendOperationsManager.Instance.RequestAccountSignIn(FacebookManager.Instance.GetUserId(), activeAccountSignInMethod, onAccountSignInRequestSuccess, onAccountSignInRequestException);
            }
            else
            {
                OnAccountSignInRequestException();
            }
        }
        else if (activeAccountSignInMethod == LoginProvider.google)
        {
            // Sign in using app42, or register if this is the first time 
            BackendOperationsManager.Instance.RequestAccountSignIn(GooglePlayServicesManager.Instance.GetUserId(), activeAccountSignInMethod, onAccountSignInRequestSuccess, onAccountSignInRequestException);
        }
        else if (activeAccountSignInMethod == LoginProvider.apple)
        {
            // Sign in using app42, or register if this is the first time 
            BackendOperationsManager.Instance.RequestAccountSignIn(AppleSignInManager.Instance.GetUserId(), activeAccountSignInMethod, onAccountSignInRequestSuccess, onAccountSignInRequestException);
        }
        else if (activeAccountSignInMethod == LoginProvider.steam)
        {
            // Sign in using app42, or register if this is the first time 
            BackendOperationsManager.Instance.RequestAccountSignIn(SteamSignInManager.Instance.GetUserId(), activeAccountSignInMethod, onAccountSignInRequestSuccess, onAccountSignInRequestException);
        }
        else if (activeAccountSignInMethod == LoginProvider.token)
        {
            // Shows the spinner that StartSignInLogic skipped for token sign-in.
            CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintsigning"), this.indentLevel);

            // Sign in using app42, or register if this is the first time 
            BackendOperationsManager.Instance.RequestAccountSignIn(UserpassSignInManager.Instance.GetUserId() + "$" + UserpassSignInManager.Instance.GetPassword(), activeAccountSignInMethod, onAccountSignInRequestSuccess, onAccountSignInRequestException);
        }
        else if (activeAccountSignInMethod == LoginProvider.device)
        {
            // Sign in using app42, or register if this is the first time 
            BackendOperationsManager.Instance.RequestAccountSignIn(AppUtilities.DeviceIdOrGeneratedA(), activeAccountSignInMethod, onAccountSignInRequestSuccess, onAccountSignInRequestException);
        }
        else
        {
            AppUtilities.DiscardNoticeJ("AccountSignInManager.OnAnyProviderLoginSuccess() - sign in source not implemented.");
        }
    }

    /// <summary>
    /// Handles backend success. The popup shown and the account changes depend on the source and on
    /// whether the account already has profile data. SaveProgress runs at the end in every branch.
    /// </summary>
    private void OnAccountSignInRequestSuccess()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        // Records which provider signed in by storing the enum's integer value in ChapterIndex.
        Account.Current.ChapterIndex = (int)activeAccountSignInMethod;

        if (accountSignInSource == SyncMode.user)
        {
            // For a user sign-in into an account that already has profile data, both popup
            // callbacks dispatch the success event. The other branches show a plain popup chosen
            // by provider and dispatch nothing.
            if (!Account.Current.HasNoProfileData())
            {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinsuccessrestart"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), QueueSignInSuccessEvent, QueueSignInSuccessEvent, ViewId.popupSignInSuccess);

                ApplicationFocusManager.Restore();
            }
            else if (activeAccountSignInMethod == LoginProvider.facebook)
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinlinkfb"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupSignInSuccess);

                ApplicationFocusManager.Restore();
            }
            else if (activeAccountSignInMethod == LoginProvider.google)
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected(""), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupSignInSuccess);

                ApplicationFocusManager.Restore();
            }
            else if (activeAccountSignInMethod == LoginProvider.apple)
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinlinkapl"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupSignInSuccess);

                ApplicationFocusManager.Restore();
            }
            else if (activeAccountSignInMethod == LoginProvider.steam)
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinlinksteam"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupSignInSuccess);

                ApplicationFocusManager.Restore();
            }
            else if (activeAccountSignInMethod == LoginProvider.token)
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinlinkuserpass"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupSignInSuccess);

                ApplicationFocusManager.Restore();
            }
            else { AppUtilities.DiscardNoticeJ("AccountSignInManager.OnAccountSignInRequestSuccess() - sign in source not implemented."); }
        }
        else if (accountSignInSource == SyncMode.auto)
        {
            // "Auto" authentication means that this app decided to sign in, not the user with a visible UI confirmation. 

            if (Account.Current.HasNoProfileData())
            {
                FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.d1Ret.ToString(), DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.d1NewUsr.ToString(), true, false);

                QueueSignInSuccessEvent();

                Account.Current.IntroNumber = 1;

                Account.Current.CoinCount = 1;
            }
            else
            {
                // An existing account in auto mode applies the pending save before the success
                // popup, whose two callbacks both dispatch the success event.
                Account.Current.ApplyPendingSave();

                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("congratstitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinsuccess"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), QueueSignInSuccessEvent, QueueSignInSuccessEvent, ViewId.popupSignInSuccess);

                ApplicationFocusManager.Restore();
            }
        }
        else { AppUtilities.DiscardNoticeJ("AccountSignInManager.OnSignInSuccess() - sign in source not implemented."); }

        // Runs after every branch, so the ChapterIndex and new-account values set above are saved.
        Account.Current.SaveProgress();
    }

    /// <summary>
    /// Handles backend failure, including an invalid Facebook id. The backend's last operation code
    /// selects the message and view id, and the source selects the popup type. Every popup here
    /// offers only retry.
    /// </summary>
    private void OnAccountSignInRequestException()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        OperationResult lastOperationCode = BackendOperationsManager.Instance.GetLastOperationCode();

        // These three backend failure codes share one message and view id; any other code,
        // including one left over from an earlier request, gets the unknown-error popup.
        if ((lastOperationCode == OperationResult.account_sign_in_StoryChapterData_failure)
            || (lastOperationCode == OperationResult.account_sign_in_upsert_failure)
            || (lastOperationCode == OperationResult.account_sign_in_update_failure)
        )
        {
            if (accountSignInSource == SyncMode.auto)
            {
                // In auto mode the two-callback popup is used, with both callbacks wired to retry;
                // user mode uses the single-callback popup.
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnSignInRetry, OnSignInRetry, ViewId.popupBackendErrorSignIn);
                ApplicationFocusManager.Restore();
            }
            else
            {
                CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnSignInRetry, ViewId.popupBackendErrorSignIn);

                ApplicationFocusManager.Restore();
            }
        }
        else
        {
            if (accountSignInSource == SyncMode.auto)
            {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("unknownerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnSignInRetry, OnSignInRetry, ViewId.popupSignInError);
                ApplicationFocusManager.Restore();
            }
            else
            {
                CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("unknownerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnSignInRetry, ViewId.popupSignInError);
                ApplicationFocusManager.Restore();
            }
        }
    }

    /// <summary>
    /// Broadcasts the public success event so that other listeners learn sign-in has finished.
    /// Popups in this class also use it as the alternative to retrying.
    /// </summary>
    private void QueueSignInSuccessEvent()
    {
        EventDispatcher.Instance.Dispatch(onAccountSignInSuccess, 1.0f);
    }

    /// <summary>
    /// Handles a provider failure event. In auto mode the stored fallback is tried once before any
    /// popup. For example, google with a device fallback: google fails, the method becomes device,
    /// the fallback becomes none, and the retry signs in by device id.
    /// </summary>
    private void OnSignInFailure()
    {
        if (accountSignInSource == SyncMode.auto)
        {
            if (fallBackSource != LoginProvider.none)
            {
                activeAccountSignInMethod = fallBackSource;
                // The retry passes the cleared fallback into StartSignInLogic, so a second failure
                // in this chain shows the popup instead of switching again.
                fallBackSource = LoginProvider.none; // Make sure we only fallback once, so no infinite loop
                OnSignInRetry();
            }
            else
            {
                CommonUserInterface.Instance.HideConnectingAnimation();
                // With no fallback left in auto mode, the second callback dispatches the success
                // event instead of retrying, so the app can carry on without a signed-in account.
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinerror001"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnSignInRetry, QueueSignInSuccessEvent, ViewId.popupSignInError);
                ApplicationFocusManager.Restore();
            }
        }
        else
        {
            CommonUserInterface.Instance.HideConnectingAnimation();

            // A token failure whose int payload from the dispatcher is 10 gets the bad-input
            // message and extra popup arguments; every other user-mode failure gets the generic
            // sign-in error.
            if (activeAccountSignInMethod == LoginProvider.token && EventDispatcher.Instance.GetIntPayload() == 10)
            {
                CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinuserpassbadinput"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnSignInRetry, ViewId.popupSignInError, 0.3f, 28);
            }
            else
            {
                CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signinerror001"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnSignInRetry, ViewId.popupSignInError);
            }
            ApplicationFocusManager.Restore();
        }
    }

    /// <summary>
    /// Restarts sign-in with the stored provider, source, fallback and indent level. After an auto
    /// fallback, this is the fallback provider with no further fallback.
    /// </summary>
    public void OnSignInRetry()
    {
        if (activeAccountSignInMethod != LoginProvider.token)
        {
            CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("hintsigning"), indentLevel);
        }
        // StartSignInLogic also shows the spinner for non-token providers, so the call above only
        // shows it earlier.
        StartSignInLogic(activeAccountSignInMethod, accountSignInSource, fallBackSource, indentLevel);
    }

    /// <summary>
    /// Handles the Facebook cancel event. In auto mode the popup also lets the user continue by
    /// dispatching the success event; in user mode only retry is offered.
    /// </summary>
    private void OnSignInCanceled()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        if (accountSignInSource == SyncMode.auto)
        {
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signincancel"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnSignInRetry, QueueSignInSuccessEvent, ViewId.popupSignInError);
            ApplicationFocusManager.Restore();
        }
        else
        {
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("signincancel"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), OnSignInRetry, ViewId.popupSignInError);

            ApplicationFocusManager.Restore();
        }
    }
}
