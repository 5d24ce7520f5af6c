/*
 * Keeps one FacebookManager that lives across scene loads and is reached through a static
 * Instance, found lazily in the scene; its status checks return fixed values.
 */
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    private static FacebookManager instance;

    // FACEBOOK GAME EVENT CONSTANTS
    public const string onFacebookLoginSuccess = "OnFacebookLoginSuccess";
    public const string onFacebookLoginCanceled = "OnFacebookLoginCanceled";
    public const string onFacebookLoginFailed = "OnFacebookLoginFailed";

    private string UserId;

    // Singleton Method
    public static FacebookManager Instance
    {
        get
        {
            // Unity's bool test treats a destroyed object as false, so a stale reference also
            // starts a new scene search.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(FacebookManager)) as FacebookManager;
                if (!instance)
                {
                    AppUtilities.DiscardNoticeJ("There needs to be one active FacebookManager script on a GameObject in your scene.");
                }
            }
            return instance;
        }
    }

    // Called First
    private void Awake()
    {
        // Keeps this GameObject alive across scene changes so the cached instance stays usable.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
        // Clears the static reference only for the cached object, so destroying a duplicate leaves
        // the live one registered.
        if (instance == this)
        {
            instance = null;
        }
    }

    public void InitializeFacebookManager()
    {
    }

    public void LogIn()
    {
    }

    // Logout of Facebook
    public void LogOut()
    {
    }

    public bool IsLoggedIn()
    {
        return false;
    }

    public bool IsFacebookManagerInitialized()
    {
        return true;
    }

    public bool FeatureAvailable()
    {
        return false;
    }

    public string GetUserId()
    {
        return UserId;
    }
}
