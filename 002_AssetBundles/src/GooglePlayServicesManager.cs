/*
 * Gives the scene one sign-in component that always reports signed out. Instance looks the
 * component up and only logs a notice when none exists, while GetInstanceOrCreate also builds one
 * on a new GameObject. userId is static and set only to null here, so IsLoggedIn and the three
 * methods that forward to it return false.
 */
using UnityEngine;

// Google Play Games sign-in. The service is absent on this platform: the feature is unavailable and a
// log-in attempt reports failure through OnGooglePlayServicesLoginFailed.
public class GooglePlayServicesManager : MonoBehaviour
{
	public const string onGooglePlayServicesLoginFailed = "OnGooglePlayServicesLoginFailed";

	private static GooglePlayServicesManager instance;
	private static string userId;

	public static GooglePlayServicesManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(GooglePlayServicesManager)) as GooglePlayServicesManager;
				// Returns null after the notice; nothing is created here.
				if (!instance)
				{
					AppUtilities.DiscardNoticeJ("There needs to be one active GooglePlayServicesManager script on a GameObject in your scene.");
				}
			}
			return instance;
		}
	}

	public static GooglePlayServicesManager GetInstanceChecked() { return Instance; }
	public static GooglePlayServicesManager GetInstanceOrLogFailure() { return Instance; }
	public static GooglePlayServicesManager GetInstanceLogged() { return Instance; }
	/// <summary>
	/// Unlike the three accessors above, this one creates a component when none is found.
	/// </summary>
	public static GooglePlayServicesManager GetInstanceSafe() { return GetInstanceOrCreate(); }

	public static GooglePlayServicesManager GetInstanceOrCreate()
	{
		if (!instance)
		{
			instance = FindObjectOfType(typeof(GooglePlayServicesManager)) as GooglePlayServicesManager;
			if (!instance)
			{
				instance = new GameObject("GooglePlayServicesManager").AddComponent<GooglePlayServicesManager>();
			}
		}
		return instance;
	}

	public bool FeatureAvailable()
	{
		return false;
	}

	public void LogIn(SyncMode source)
	{
		userId = null;
		// Reports failure at once with a 0f payload, without contacting any service.
		EventDispatcher.Instance.Dispatch(onGooglePlayServicesLoginFailed, 0f);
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
		return userId != null && userId.Length > 0;
	}

	public bool IsSignedIn() { return IsLoggedIn(); }
	public bool IsAccountLinked() { return IsLoggedIn(); }
	public bool IsConnected() { return IsLoggedIn(); }

	private void Awake()
	{
		// The component survives scene loads, so the cached instance stays valid.
		DontDestroyOnLoad(gameObject);
	}
}
