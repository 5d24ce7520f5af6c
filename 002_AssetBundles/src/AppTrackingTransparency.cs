/*
 * Answers tracking-permission queries with fixed values: denial is always false, while support,
 * prompting, enabling and SDK start always report true. An instance persists across scene loads,
 * and the coroutine launched from Start only waits one second before ending.
 */
using System;
using System.Collections;
using UnityEngine;

public class AppTrackingTransparency : MonoBehaviour {
	public static Boolean IsTrackingDenied()
	{
		return false;
	}

	public static Boolean IsIdfaSupported()
	{
		return true;
	}

	private void Start()
	{
		StartCoroutine(DelayStart());
	}

	public static Boolean IsAuthorizationPrompted()
	{
		return true;
	}

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	public AppTrackingTransparency()
	{
	}

	public static Boolean IsTrackingEnabled()
	{
		return true;
	}

	private IEnumerator DelayStart()
	{
		yield return new WaitForSeconds(1f);
	}

	public static Boolean CanStartIDFADependantSDKs()
	{
		return true;
	}
}
