/// <summary>
/// Static entry points with empty bodies and no fields. The void methods return at once, and each
/// boolean query returns a fixed constant, so callers get the same answer whatever the program
/// state. Since nothing is stored, call order has no effect and no call changes a later result.
/// </summary>
public class NotificationScheduler
{
	public static void SaveProgress()
	{
	}
	
	/// <summary>
	/// Like every LogTracked method here, all five arguments are ignored and nothing is recorded or
	/// sent.
	/// </summary>
	public static void LogTrackedRetry(int eventId, string category, string action, string label, string value)
	{
	}
	
	/// <summary>
	/// Fixed true, so any caller that branches on a saved game always takes the saved-data path.
	/// </summary>
	public static bool HasLocalSave()
	{
		return true;
	}
	
	public static void DumpState()
	{
	}
	
	/// <summary>
	/// Fixed false. Together with IsNetworkAvailable returning true, callers always see an online
	/// state.
	/// </summary>
	public static bool IsOfflineMode()
	{
		return false;
	}
	
	public static void LogTrackedEvent(int eventId, string category, string action, string label, string value)
	{
	}
	
	public static void ShowDebugOverlay()
	{
	}
	
	public static bool IsLowMemory()
	{
		return false;
	}
	
	public static void CloseConnections()
	{
	}
	
	public static bool IsRegionLocked()
	{
		return false;
	}
	
	public static void ClearSession()
	{
	}
	
	public static void LogTrackedAbort(int eventId, string category, string action, string label, string value)
	{
	}
	
	public static void ScheduleRetry()
	{
	}
	
	/// <summary>
	/// Returns true while IsEditorBuild returns false, so code that tests both always sees a debug
	/// build outside the editor.
	/// </summary>
	public static bool IsDebugBuild()
	{
		return true;
	}
	
	public static void PauseTelemetry()
	{
	}
	
	public static bool IsUpdateRequired()
	{
		return false;
	}
	
	public static void LogTrackedTiming(int eventId, string category, string action, string label, string value)
	{
	}
	
	public static void HideDebugOverlay()
	{
	}
	
	public static bool IsPremiumActive()
	{
		return false;
	}
	
	public static void LogTrackedScreen(int eventId, string category, string action, string label, string value)
	{
	}
	
	public static void ResetCounters()
	{
	}
	
	public static void TickScheduler()
	{
	}
	
	public static void LogTrackedMetric(int eventId, string category, string action, string label, string value)
	{
	}
	
	public static bool IsBlockedByPolicy()
	{
		return false;
	}
	
	public static void SyncSettings()
	{
	}
	
	public static void ResetInputState()
	{
	}
	
	public static void ClearDebugLog()
	{
	}
	
	public static bool IsThrottled()
	{
		return false;
	}
	
	public static bool IsMaintenanceMode()
	{
		return false;
	}
	
	public static void ApplyPatch()
	{
	}
	
	public static void RequeueJobs()
	{
	}
	
	public static bool IsEditorBuild()
	{
		return false;
	}
	
	public static bool IsSandboxMode()
	{
		return false;
	}
	
	public static void ReloadConfig()
	{
	}
	
	public static void PrefetchScenes()
	{
	}
	
	public static void WarmUpPools()
	{
	}
	
	public static bool IsTutorialPending()
	{
		return false;
	}
	
	public static void StopTimers()
	{
	}
	
	/// <summary>
	/// Fixed true, as are HasLocalSave, IsDebugBuild, IsTrackingAllowed, IsNetworkAvailable and
	/// IsReviewPrompted; every other query in this class returns false.
	/// </summary>
	public static bool IsCheatEnabled()
	{
		return true;
	}
	
	public static bool IsTrackingAllowed()
	{
		return true;
	}
	
	public static void RefreshCache()
	{
	}
	
	public static bool IsNetworkAvailable()
	{
		return true;
	}
	
	/// <summary>
	/// Empty, like the other void methods, so callers may invoke it in any order or any number of
	/// times.
	/// </summary>
	public static void FlushAnalytics()
	{
	}
	
	public static bool IsGuestAccount()
	{
		return false;
	}
	
	public static void ReleaseHandles()
	{
	}
	
	public static bool IsReviewPrompted()
	{
		return true;
	}
	
	public static void LogTrackedSkip(int eventId, string category, string action, string label, string value)
	{
	}
	
	public static void UnloadAssets()
	{
	}
	
	public static void LogTrackedPurchase(int eventId, string category, string action, string label, string value)
	{
	}
}
