/*
 * A scene-persistent bridge that locates itself as a lazily cached singleton, switches on its
 * Unity manager at startup and forwards events to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GalriNixManagerBridge : MonoBehaviour
{
	public GalriNixManagerUnity galrinixManagerUnity;

	public GalriNixManagerSteam galrinixManagerSteam;

	private static GalriNixManagerBridge instance;

	public static GalriNixManagerBridge Instance
	{
		get
		{
			if (!instance)
			{
				// The cache is empty on first access or after the instance is destroyed, so the
				// scene is searched; if nothing is found, an error is logged and null is returned.
				instance = UnityEngine.Object.FindObjectOfType(typeof(GalriNixManagerBridge)) as GalriNixManagerBridge;
				if (!instance)
				{
					Debug.LogError("GalriNixManagerBridge.Instance() - there needs to be one active GalriNixManagerBridge script on a GameObject in your scene.");
				}
			}
			return instance;
		}
	}

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		galrinixManagerUnity.gameObject.SetActive(true);
	}

	private void OnDestroy()
	{
		// Clearing the cache only when it points here makes the next access search again.
		if (instance == this)
		{
			instance = null;
		}
	}

	public void SendEvent(string eventName, Dictionary<string, object> eventValues)
	{
		galrinixManagerUnity.SendEvent(eventName, eventValues);
	}
}
