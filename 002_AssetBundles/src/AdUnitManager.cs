/*
 * Wraps one Unity Ads placement. Initialize stores the placement id, Load requests an ad, and the
 * load callbacks set the flag that IsReady returns. Show records three event names, calls
 * ApplicationFocusManager.Deactivate and shows the ad. The show callbacks then dispatch one of
 * those names through EventDispatcher, clear them, call Restore and load the next ad. Initialize
 * must run before Load or Show, since the placement id starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdUnitManager : MonoBehaviour, IUnityAdsLoadListener, IUnityAdsShowListener
{
	private bool m_IsReady;

	public void Initialize (string placementId)
	{
		m_PlacementId = placementId;
	}

	private void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	private void OnDestroy ()
	{

	}

	public void OnUnityAdsAdLoaded (string placementId)
	{
		m_IsReady = true;
	}

	public void Load ()
	{
		Advertisement.Load (m_PlacementId, this);
	}

	public void Show (string completedEvent, string skippedEvent, string failedEvent)
	{
		m_CompletedEvent = completedEvent;
		m_SkippedEvent = skippedEvent;
		m_FailedEvent = failedEvent;
		ApplicationFocusManager.Deactivate ();
		Advertisement.Show (m_PlacementId, this);
	}

	public void OnUnityAdsShowStart (string placementId)
	{

	}

	public void OnUnityAdsShowClick (string placementId)
	{

	}

	public void OnUnityAdsFailedToLoad (string placementId, UnityAdsLoadError error, string message)
	{
		m_IsReady = false;
	}

	public void OnUnityAdsShowFailure (string placementId, UnityAdsShowError error, string message)
	{
		// A failure whose message mentions a stuck video player is treated as a completed view, so
		// the completed event fires instead of the failed one.
		if (message != null &&
			message.Contains ("video_player_stuck")) {
			OnUnityAdsShowComplete (placementId, UnityAdsShowCompletionState.COMPLETED);
		} else {
			m_IsReady = false;
			EventDispatcher.Instance.Dispatch (m_FailedEvent, 0f);
			m_CompletedEvent = "";
			m_SkippedEvent = "";
			m_FailedEvent = "";
			ApplicationFocusManager.Restore ();
			// Reloads right away so another ad can become ready; IsReady stays false until
			// OnUnityAdsAdLoaded.
			Load ();
		}
	}

	public void OnUnityAdsShowComplete (string placementId, UnityAdsShowCompletionState state)
	{
		// Cleared because the shown ad is used up; any state other than COMPLETED or SKIPPED
		// dispatches the failed event.
		m_IsReady = false;
		if (state == UnityAdsShowCompletionState.COMPLETED) {
			EventDispatcher.Instance.Dispatch (m_CompletedEvent, 0f);
		} else if (state == UnityAdsShowCompletionState.SKIPPED) {
			EventDispatcher.Instance.Dispatch (m_SkippedEvent, 0f);
		} else {
			EventDispatcher.Instance.Dispatch (m_FailedEvent, 0f);
		}
		m_CompletedEvent = "";
		m_SkippedEvent = "";
		m_FailedEvent = "";
		Dictionary<string, object> eventValues = new Dictionary<string, object> ();
		GalriNixManagerBridge.Instance.SendEvent ("ad_watch_unity", eventValues);
		ApplicationFocusManager.Restore ();
		Load ();
	}

	public bool IsReady ()
	{
		return m_IsReady;
	}

	private string m_PlacementId = "";
	private string m_CompletedEvent = "";
	private string m_SkippedEvent = "";
	private string m_FailedEvent = "";
}
