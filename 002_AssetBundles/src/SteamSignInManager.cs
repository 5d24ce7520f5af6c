/*
 * Keeps a scene-wide sign-in object that survives scene loads and holds the signed-in user id in a
 * static field. Instance finds the object on first use and caches it, and logging out clears the
 * id.
 */
using UnityEngine;

public class SteamSignInManager : MonoBehaviour
{
	public const string onSteamLoginSuccess = "OnSteamLoginSuccess";
	public const string onSteamLoginFailed = "OnSteamLoginFailed";

	private static SteamSignInManager instance;
	private static string userId;

	public static SteamSignInManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(SteamSignInManager)) as SteamSignInManager;

				if (!instance)
				{
					AppUtilities.DiscardNoticeJ("There needs to be one active SteamSignInManager script on a GameObject in your scene.");
				}
			}

			return instance;
		}
	}

    public static bool FeatureAvailable()
    {
        return false;
    }

    public void LogIn()
	{
		
	}

	public void LogOut()
	{
		userId = null;
	}

	public string GetUserId()
	{
		return userId;
	}

	public bool IsLoggedIn()
	{
		// Both a null id and an empty id count as logged out.
		return (userId != null && userId.Length > 0);
	}

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        
    }
}
