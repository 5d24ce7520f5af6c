/*
 * Logs a Firebase screen view for screeName when enabled; on disable it logs the parent tracker's
 * screen instead, skipping this during application quit.
 */
using UnityEngine;

public class AnalyticsScreenTracker : MonoBehaviour
{
    public ViewId screeName;
    public AnalyticsScreenTracker parentScreeTracker;

    private void OnEnable()
    {
        if (screeName != ViewId.None)
        {
            FirebaseAnalyticsManager.Instance.LogScreen(screeName.ToString());
        }
    }
    private void OnDisable()
    {
        if (AppManager.isQuitting)
            return;

        if (parentScreeTracker != null && parentScreeTracker.screeName != ViewId.None)
        {
            FirebaseAnalyticsManager.Instance.LogScreen(parentScreeTracker.screeName.ToString());
        }

    }

    void OnApplicationQuit()
    {
        // Sets the shared quit flag so that OnDisable calls during shutdown log nothing.
        AppManager.isQuitting = true;
    }
}
