// Stand-in of Unity Ads (UnityEngine.Advertisements): shows nothing; a load reports loaded and a show reports completed, on the next frame.
namespace UnityEngine.Advertisements
{
    public enum UnityAdsInitializationError { }
    public enum UnityAdsLoadError { }
    public enum UnityAdsShowError { }
    public enum UnityAdsShowCompletionState { SKIPPED, COMPLETED }

    public interface IUnityAdsInitializationListener { }

    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string placementId);
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowStart(string placementId);
        void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState);
    }

    public static class Advertisement
    {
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
