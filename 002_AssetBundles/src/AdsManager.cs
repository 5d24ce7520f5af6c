/*
 * Manages Unity Ads through two ad units: a rewarded one on placement "rewardedVideo" and a
 * non-rewarded one on "video". Start begins initialization only when
 * DeviceTierUtility.IsIapDisabled returns true. A coroutine then waits frame by frame for tracking
 * permission before calling Advertisement.Initialize, with this object as listener. Both units are
 * created and loaded only once initialization completes, so until then the show and readiness
 * methods do nothing or return false.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour, IUnityAdsInitializationListener
{
    /// <summary>
    /// Set in OnInitializationComplete. It is null before initialization finishes and after
    /// OnDestroy, which is why every use checks it first.
    /// </summary>
    private AdUnitManager RewardedAdUnit;
    private AdUnitManager NonRewardedAdUnit;
    /// <summary>
    /// Found lazily by Instance and cleared in OnDestroy only by the cached component itself.
    /// </summary>
    private static AdsManager _instance;

    /// <summary>
    /// Does nothing until the rewarded unit exists; the three event names go to the unit unchanged.
    /// </summary>
    public void ShowAdRewarded(string AFAnalyticsEvent, string FBAnalyticsEvent, string FirebaseAnalyticsEvent)
    {
        try
        {
            if (null != RewardedAdUnit)
            {
                RewardedAdUnit.Show(AFAnalyticsEvent, FBAnalyticsEvent, FirebaseAnalyticsEvent);
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    public void ShowAdNonRewarded(string AFAnalyticsEvent, string FBAnalyticsEvent, string FirebaseAnalyticsEvent)
    {
        try
        {
            if (null != NonRewardedAdUnit)
            {
                NonRewardedAdUnit.Show(AFAnalyticsEvent, FBAnalyticsEvent, FirebaseAnalyticsEvent);
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Returns false both when the unit is missing and when the check throws, so callers see these
    /// the same as a unit that is not loaded.
    /// </summary>
    public bool IsReadyRewarded()
    {
        try
        {
            if (null != RewardedAdUnit)
            {
                return RewardedAdUnit.IsReady();
            }

            return false;

        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return false;
        }
    }

    public bool IsReadyNonRewarded()
    {
        try
        {
            if (null != NonRewardedAdUnit)
            {
                return NonRewardedAdUnit.IsReady();
            }

            return false;

        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return false;
        }
    }

    /// <summary>
    /// Reloads whichever units exist and skips the rest.
    /// </summary>
    public void RefreshAdUnits()
    {
        try
        {
            if (null != RewardedAdUnit)
            {
                RewardedAdUnit.Load();
            }

            if (null != NonRewardedAdUnit)
            {
                NonRewardedAdUnit.Load();
            }

        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    public static AdsManager Instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed object as missing, which triggers a new
            // scene search.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(AdsManager)) as AdsManager;
                // If no AdsManager exists, the notice is issued and null is returned.
                if (!_instance) 
                    AppUtilities.DiscardNoticeJ("There needs to be one active AdsManager script on a GameObject in your scene.");
            }

            return _instance;
        }
    }

    void Awake()
    {
        // Keeps the manager and its static reference alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        if (DeviceTierUtility.IsIapDisabled())
        {
            StartCoroutine(WaitForTrackingPermission());
        }
    }

    private IEnumerator WaitForTrackingPermission()
    {
        // If permission never becomes available, initialization never runs and no units are
        // created.
        while (!AppTrackingTransparency.CanStartIDFADependantSDKs())
        {
            yield return new WaitForEndOfFrame();
        }
        // The second argument sets test mode from the environment settings.
        Advertisement.Initialize(Application.identifier, AppManager.Instance.environmentSettings.IsDevelopmentAds(), this);
    }

    void OnDestroy()
    {
        try
        {
            // Prevents a destroyed duplicate AdsManager from tearing down the live instance's
            // units.
            if (_instance == this)
            {
                if (null != RewardedAdUnit)
                {
                    Destroy(RewardedAdUnit);
                    RewardedAdUnit = null;
                }

                if (null != NonRewardedAdUnit)
                {
                    Destroy(NonRewardedAdUnit);
                    NonRewardedAdUnit = null;
                }

                _instance = null;
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    public void OnInitializationComplete()
    {
        try
        {
            AppUtilities.IgnoreMessageA("Unity Ads initialization complete.");

            // These null checks stop a repeated completion callback from creating a second set of
            // unit objects.
            if (null == RewardedAdUnit)
            {
                GameObject unitObject = new GameObject("AdUnitRewarded");
                unitObject.AddComponent<AdUnitManager>();
                RewardedAdUnit = unitObject.GetComponent<AdUnitManager>();
                RewardedAdUnit.Initialize("rewardedVideo");
            }
            
            if (null == NonRewardedAdUnit)
            {
                GameObject unitObject = new GameObject("AdUnitNonRewarded");
                unitObject.AddComponent<AdUnitManager>();
                NonRewardedAdUnit = unitObject.GetComponent<AdUnitManager>();
                NonRewardedAdUnit.Initialize("video");
            }
            
            RefreshAdUnits();
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Only reports the error and does not retry, so both units stay null.
    /// </summary>
    public void OnInitializationFailed(UnityAdsInitializationError error, string message)
    {
        AppUtilities.DiscardNoticeJ("Unity Ads Initialization Failed:" + error.ToString());
    }
}
