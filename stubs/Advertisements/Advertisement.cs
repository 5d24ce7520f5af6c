// Stand-in of Unity Ads (UnityEngine.Advertisements): shows nothing; an initialize completes, a load reports loaded and a show reports completed, on the next frame.
namespace UnityEngine.Advertisements
{
    public enum UnityAdsInitializationError { }
    public enum UnityAdsLoadError { }
    public enum UnityAdsShowError { }
    public enum UnityAdsShowCompletionState { SKIPPED, COMPLETED }

    public interface IUnityAdsInitializationListener
    {
        void OnInitializationComplete();
        void OnInitializationFailed(UnityAdsInitializationError error, string message);
    }

    /// <summary>
    /// Unity's load listener also has OnUnityAdsFailedToLoad; this stub has no load failure.
    /// </summary>
    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string placementId);
    }

    /// <summary>
    /// Unity's show listener also has failure and click callbacks; only start and complete exist
    /// here.
    /// </summary>
    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowStart(string placementId);
        void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState);
    }

    public static class Advertisement
    {
        public static void Initialize(string gameId, bool testMode, IUnityAdsInitializationListener listener)
        {
            Debug.Log("Ads stand-in: initialize " + gameId + (testMode ? " (test mode)" : ""));
            StandInMainThread.Post(() => listener.OnInitializationComplete());
        }

        public static void Load(string placementId, IUnityAdsLoadListener listener)
        {
            Debug.Log("Ads stand-in: load " + placementId);
            StandInMainThread.Post(() => listener.OnUnityAdsAdLoaded(placementId));
        }

        public static void Show(string placementId, IUnityAdsShowListener listener)
        {
            Debug.Log("Ads stand-in: show " + placementId);
            StandInMainThread.Post(() =>
            {
                listener.OnUnityAdsShowStart(placementId);
                listener.OnUnityAdsShowComplete(placementId, UnityAdsShowCompletionState.COMPLETED);
            });
        }
    }
}
