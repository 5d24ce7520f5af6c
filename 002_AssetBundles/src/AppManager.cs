/*
 * Persistent app-wide controller. On Awake it survives scene loads, sets up DOTween, forces
 * invariant culture and keeps the screen awake. Each frame it drives the timers and the event
 * queue, and it saves progress on quit or pause. RestartApp stops asset work, waits for idle,
 * optionally invalidates caches, resets the UI and loads the restart scene.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

using DG.Tweening;

using System;
using System.Globalization;

public class AppManager : MonoBehaviour
{
#region CONST

	/// <summary>
	/// Event names sent through EventDispatcher: the first near the end of RestartSequence, the
	/// second at the start of RestartApp.
	/// </summary>
	public const string onApplicationRestart = "OnApplicationRestart";
	public const string onApplicationBeforeRestart = "OnApplicationBeforeRestart";

#endregion

#region PUBLIC

	/// <summary>
	/// Gets a value indicating whether the application instance is shutting down.
	/// </summary>
	/// <value><c>true</c> if the application instance is shutting down; otherwise, <c>false</c>.</value>
	public static bool isQuitting;

	public EnvironmentSettings environmentSettings;
	public DebugSettings debugSettings;

#endregion

#region INSTANCE

	/// <summary>
	/// Lazily finds and caches the scene's AppManager; if none exists it reports through
	/// AppUtilities.DiscardNoticeJ and returns null.
	/// </summary>
	public static AppManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(AppManager)) as AppManager;
				if (m_instance == null)
				{
					AppUtilities.DiscardNoticeJ("There needs to be one active AppManager script on a GameObject in your scene.");
				}
			}

			return m_instance;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="AppManager"/> was initialized.
	/// </summary>
	/// <returns><c>true</c> if initialized; otherwise, <c>false</c>.</returns>
	public static bool IsInitialized()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType(typeof(AppManager)) as AppManager;
			if (m_instance == null) return false;
			return true;
		}

		return true;
	}

#endregion

#region UNITY_METHODS

	public bool IsDevelopmentEnvironment()
	{
		return environmentSettings.appEnvironment == BuildEnvironment.Development;
	}
    public int GetRevision()
    {
        // Parses the text after the last dot, e.g. "1.4.27" gives index 3 and revision 27; with no
        // dot the whole string is parsed, and non-numeric text makes Convert.ToInt32 throw.
        int matchIndex = environmentSettings.appVersion.LastIndexOf('.');
        return Convert.ToInt32(environmentSettings.appVersion.Substring(matchIndex + 1));
    }
    public bool UpdateAvailable(int revision) { return GetRevision() < revision; }
    public bool UnsupportedRevision(int revision) { return GetRevision() < revision; }

	private static AppManager m_instance;

	private void Awake()
	{
		// Keeps this object alive through the SceneRestart load that ends RestartSequence.
		DontDestroyOnLoad(gameObject);
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);


		try
		{
			// Invariant culture makes numbers parse and format with '.' whatever the device
			// locale; a failure is logged and startup continues.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Account.Current.ClearCache();
	}

	private void Update()
	{
		// Runs every frame: timer systems step first, then ready events are processed.
		CooldownTimer.StepAllTimers();
		PooledTimer.TickAll();
		GameTimer.AdvanceTimer25();
		EventDispatcher.Instance.ProcessReadyEvents();
	}

	private void OnApplicationQuit()
	{
		Account.Current.SaveProgress();
	}

	private void OnApplicationPause(bool pause)
	{
		#pragma warning disable RECS0012 // Possible 'null' assignment to entity marked with 'NotNullAttribute' or 'ItemNotNullAttribute'

		// Saves on suspend, since a paused app may be killed without OnApplicationQuit.
		if (pause == true) Account.Current.SaveProgress();

		#pragma warning restore RECS0012 // Possible 'null' assignment to entity marked with 'NotNullAttribute' or 'ItemNotNullAttribute'
		
	}

	private void OnDestroy()
	{
		if (m_instance == this) m_instance = null;
	}

	public void RestartApp(bool allocateAssetsManager, bool cleanAssetBundleCache)
	{

		EventDispatcher.Instance.Dispatch(onApplicationBeforeRestart, 0.0f);

		AssetsManager.Instance.ForceStopAllOperations();
		StartCoroutine(RestartSequence(allocateAssetsManager, cleanAssetBundleCache));
	}

	private IEnumerator RestartSequence(bool _invalidateAssetBundleManager, bool _cleanAssetBundleCache)
	{
		// Waits for frame end, polls every 0.05 s until the assets manager is idle, then waits one
		// more frame end.
		yield return new WaitForEndOfFrame();

		while (AssetsManager.Instance.IsBusy()) yield return new WaitForSeconds(0.05f);

		yield return new WaitForEndOfFrame();

		// The first RestartApp flag clears the backend response cache and marks the assets manager
		// dirty; the second clears it and marks the bundle cache dirty.
		if(_invalidateAssetBundleManager) {
			BackendResponseCache.ClearCache();
			AssetsManager.Instance.SetDirty();
		}

		if(_cleanAssetBundleCache) {
			BackendResponseCache.ClearCache();
			AssetsManager.Instance.SetCacheDirty();
		}

		CommonUserInterface.Instance.Reset();
		CommonUserInterface.Instance.Disable();
		CommonUserInterface.Instance.EnableRestartFade();

		EventDispatcher.Instance.Dispatch(onApplicationRestart, 0.0f);
		
		Account.Current.SaveProgress();

		SceneManager.LoadScene("SceneRestart");
	}
#endregion
}
