/*
 * Tracks a user id delivered by a native sign-in callback and exposes it to the rest of the game
 * through a scene singleton. A LogIn-style call sets a shared busy flag and hands off to a Perform
 * method. The static OnNativeLoginCompleted callback reports back: it stores or clears the id,
 * raises a success or failure event through EventDispatcher and clears the busy flag. The id and
 * the flag are static, so every accessor and the callback share one state. Awake keeps the object
 * alive across scene loads so the cached instance stays valid.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using AOT;

/// <summary>
/// Sign in with Apple plugin Unity interface
/// </summary>
public class AppleSignInManager : MonoBehaviour
{
    /// <summary>
    /// Event names raised by the native callback, always with a payload of 0f.
    /// </summary>
    public const string onAppleLoginSuccess = "OnAppleLoginSuccess";
    public const string onAppleLoginFailed = "OnAppleLoginFailed";

    public delegate void LoginCompletedHandler( LoginResult result );

    /// <summary>
    /// A non-zero type means success; credential carries either the signed-in data or, on failure,
    /// the error text in Signature.
    /// </summary>
    private delegate void NativeLoginCallback( int type, PurchaseReceipt credential );

    /// <summary>
    /// The result of a login attempt.
    /// </summary>
    public struct LoginResult
    {
        public AuthorizationStatus Context;
        /// <summary>
        /// Filled only on success; ErrorDetail is filled only on failure.
        /// </summary>
        public PurchaseReceipt Payload;
        public string ErrorDetail;
    }

    /// <summary>
    /// The attribute lets AOT builds such as IL2CPP hand this static method to native code as a
    /// function pointer, which is why it cannot be an instance method.
    /// </summary>
    [MonoPInvokeCallback( typeof( NativeLoginCallback ) )]
    private static void OnNativeLoginCompleted( int type, [MarshalAs( UnmanagedType.Struct )] PurchaseReceipt credential )
    {
        LoginResult result = default( LoginResult );
        // Example: type 1 copies the credential fields into Payload, sets the id to
        // credential.StoreName and raises the success event. Type 0 clears the id, keeps the
        // Signature text as ErrorDetail and raises the failure event.
        if( type != 0 )
        {
            // Copies field by field, so Signature is not carried into Payload.
            result.Payload = new PurchaseReceipt()
            {
                ReceiptData = credential.ReceiptData,
                TransactionId = credential.TransactionId,
                ProductId = credential.ProductId,
                StoreName = credential.StoreName,
                Authenticity = credential.Authenticity
            };
            _userID = credential.StoreName;
            EventDispatcher.Instance.Dispatch( onAppleLoginSuccess, 0f );
        }
        else
        {
            _userID = null;
            result.ErrorDetail = credential.Signature;
            EventDispatcher.Instance.Dispatch( onAppleLoginFailed, 0f );
        }
        // Cleared on both branches so a later LogIn can run; if the native side never calls back,
        // LogIn keeps returning early.
        busyLoggingIn = false;
    }

    /// <summary>
    /// Static so the static native callback and the instance methods see the same flag.
    /// </summary>
    private static bool busyLoggingIn = false;

    /// <summary>
    /// Null or empty counts as not logged in for IsLoggedIn and the related checks.
    /// </summary>
    private static string _userID;

    public bool IsLoggedIn()
    {
        return (_userID != null) && (_userID.Length > 0);
    }

    public bool HasUserId()
    {
        if( _userID != null && _userID.Length > 0 )
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public string GetUserId() {
        return _userID;
    }

#region singleton
    /// <summary>
    /// Filled lazily by the accessors below. Unity's overloaded null comparison treats a destroyed
    /// component as null, which triggers a fresh scene search.
    /// </summary>
    static private AppleSignInManager _instance;

    static public AppleSignInManager Instance
    {
        get 
        {
            if (null == _instance) 
            {
                // FindObjectOfType returns null when no active instance exists, and the as-cast
                // keeps it null, so callers may receive null after the notice.
                _instance = FindObjectOfType( typeof( AppleSignInManager ) ) as AppleSignInManager;
                if( null == _instance )
                {
                    AppUtilities.DiscardNoticeJ( "There needs to be one active AppleSignInManager script on a GameObject in your scene." );
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Uses the same lazy lookup and shared cache as Instance; only the AppUtilities notice call
    /// differs.
    /// </summary>
    static public AppleSignInManager GetInstance()
    {
        if( null == _instance )
        {
            _instance = FindObjectOfType( typeof( AppleSignInManager ) ) as AppleSignInManager;
            if( null == _instance )
            {
                AppUtilities.DiscardNoticeE( "\"" );
            }
        }

        return _instance;
    }

    static public AppleSignInManager FindInstance()
    {
        if( null == _instance )
        {
            _instance = FindObjectOfType( typeof( AppleSignInManager ) ) as AppleSignInManager;
            if( null == _instance )
            {
                AppUtilities.DiscardNoticeJ( "WideScreenScaler(): screen is to wide, AnimationShake will be adjusted accordingly." );
            }
        }

        return _instance;
    }

    static public AppleSignInManager ResolveInstance()
    {
        if( null == _instance )
        {
            _instance = FindObjectOfType( typeof( AppleSignInManager ) ) as AppleSignInManager;
            if( null == _instance )
            {
                AppUtilities.DiscardNoticeE( "" );
            }
        }

        return _instance;
    }

    static public AppleSignInManager LocateInstance()
    {
        if( null == _instance )
        {
            _instance = FindObjectOfType( typeof( AppleSignInManager ) ) as AppleSignInManager;
            if( null == _instance )
            {
                AppUtilities.DiscardNoticeE( "" );
            }
        }

        return _instance;
    }

    static public AppleSignInManager AcquireInstance()
    {
        if( null == _instance )
        {
            _instance = FindObjectOfType( typeof( AppleSignInManager ) ) as AppleSignInManager;
            if( null == _instance )
            {
                AppUtilities.DiscardNoticeE( "" );
            }
        }

        return _instance;
    }
#endregion

    static public bool IsSignInSupported()
    {
        return false;
    }

    void Awake()
    {
        // Keeps this GameObject, and with it the cached _instance, across scene changes.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
    }

    static public bool FeatureAvailable()
    {
        return false;
    }

    static public bool IsCallbackBound()
    {
        return true;
    }

    static public bool IsAppleAuthAvailable()
    {
        return false;
    }

    static public bool IsEditorSimulated()
    {
        return false;
    }

    static public bool IsNativeLoginAvailable()
    {
        return false;
    }

    static public bool IsSilentLoginSupported()
    {
        return false;
    }

    static public bool IsPlatformReady()
    {
        return true;
    }

    static public bool IsNativeBridgeLoaded()
    {
        return true;
    }

    static public bool IsCredentialStateSupported()
    {
        return false;
    }

    static public bool IsHiddenEmailSupported()
    {
        return false;
    }

    static public bool IsAuthServiceReady()
    {
        return true;
    }

    public void LogIn()
    {
        // Ignores the request while one is in progress. The flag is set before the Perform call,
        // so if a callback runs during it and clears the flag, that clear is not overwritten.
        if( busyLoggingIn ) { return; }
        busyLoggingIn = true;
        PerformLogIn();
    }

    public void RequestLogIn()
    {
        if( busyLoggingIn ) { return; }
        busyLoggingIn = true;
        PerformLogIn();
    }

    public void BeginLogIn()
    {
        if( busyLoggingIn ) { return; }
        busyLoggingIn = true;
        PerformAlternateLogIn();
    }

    /// <summary>
    /// Like LogIn, returns early while a login is in progress, but leaves the flag false before
    /// making its call.
    /// </summary>
    public void ResumeLogIn()
    {
        if( busyLoggingIn ) { return; }
        busyLoggingIn = false;
        PerformResumedLogIn();
    }

    public void RetryLogIn()
    {
        if( busyLoggingIn ) { return; }
        busyLoggingIn = false;
        PerformAlternateLogIn();
    }

    public void ContinueLogIn()
    {
        if( busyLoggingIn ) { return; }
        busyLoggingIn = false;
        PerformLogIn();
    }

    private void PerformLogIn()
    {
    }

    private void PerformAlternateLogIn()
    {
    }

    private void PerformResumedLogIn()
    {
    }

    /// <summary>
    /// Clears only the id; the busy flag is untouched and no event is raised.
    /// </summary>
    public void LogOut()
    {
        _userID = null;
    }

    public void ClearUserId()
    {
        _userID = null;
    }

    public void ResetUserId()
    {
        _userID = null;
    }

    public void ForgetUserId()
    {
        _userID = null;
    }

    public void DiscardUserId()
    {
        _userID = null;
    }

    public void EraseUserId()
    {
        _userID = null;
    }

    public void WipeUserId()
    {
        _userID = null;
    }

    public void RemoveUserId()
    {
        _userID = null;
    }

    public string GetStoredUserId()
    {
        return _userID;
    }

    public string GetCachedUserId()
    {
        return _userID;
    }

    public string GetSignedInUserId()
    {
        return _userID;
    }

    public string GetCurrentUserId()
    {
        return _userID;
    }

    public string GetAppleUserId()
    {
        return _userID;
    }

    public string GetLoginUserId()
    {
        return _userID;
    }

    public bool HasNonEmptyUserId()
    {
        return (_userID != null) && (_userID.Length > 0);
    }

    public bool IsAuthenticated()
    {
        return (_userID != null) && (_userID.Length > 0);
    }

    /// <summary>
    /// A one-character id fails this check: "a" gives false and "ab" gives true.
    /// </summary>
    public bool HasLongUserId()
    {
        return (_userID != null) && (_userID.Length > 1);
    }

    public bool HasExtendedUserId()
    {
        return (_userID != null) && (_userID.Length > 1);
    }

    public bool HasLengthyUserId()
    {
        return (_userID != null) && (_userID.Length > 1);
    }

    /// <summary>
    /// True for a null id or one longer than one character; an empty or one-character id gives
    /// false.
    /// </summary>
    public bool IsNullOrLongUserId()
    {
        return (_userID == null) || (_userID.Length > 1);
    }

    public bool IsNotLoggedInOrLong()
    {
        return (_userID == null) || (_userID.Length > 1);
    }

    /// <summary>
    /// False only for an empty string.
    /// </summary>
    public bool IsUserIdNullOrPresent()
    {
        return (_userID == null) || (_userID.Length > 0);
    }
}
