/*
 * Provides a persistent, self-locating singleton that records the names of loaded scenes by
 * listening to SceneManager load and unload events. OnEnable subscribes both handlers and
 * OnDisable removes them, so the list only changes while the component is enabled. Each handler
 * rebuilds the list instead of editing it in place, which keeps a name at most once and moves a
 * reloaded scene to the end. The lookup methods scan that list by exact string equality.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneManagerUtils : MonoBehaviour
{
	public static SceneManagerUtils Instance
	{
		get
		{
			// Unity's bool conversion treats a destroyed object as missing, so a destroyed
			// instance triggers a new search.
			if (!SceneManagerUtils.instance)
			{
				SceneManagerUtils.instance = (FindObjectOfType(typeof(SceneManagerUtils)) as SceneManagerUtils);
				if (!SceneManagerUtils.instance)
				{
					AppUtilities.DiscardNoticeJ("There needs to be one active SceneManagerUtils script on a GameObject in your scene.");
				}
			}
			return SceneManagerUtils.instance;
		}
	}

	public static SceneManagerUtils GetInstance()
	{
		if (!SceneManagerUtils.instance)
		{
			SceneManagerUtils.instance = (FindObjectOfType(typeof(SceneManagerUtils)) as SceneManagerUtils);
			if (!SceneManagerUtils.instance)
			{
				AppUtilities.DiscardNoticeE("grayscale");
			}
		}
		return SceneManagerUtils.instance;
	}

	public bool SceneLoaded(string sceneName)
	{
		for (int i = 0; i < this.loadedScenes.Count; i++)
		{
			if (this.loadedScenes[i].Equals(sceneName))
			{
				return true;
			}
		}
		return false;
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		// Copies every other name and then appends this one, so loading "A" into [A, B] gives [B,
		// A].
		List<string> list = new List<string>(5);
		for (int i = 0; i < this.loadedScenes.Count; i++)
		{
			if (!this.loadedScenes[i].Equals(scene.name))
			{
				list.Add(this.loadedScenes[i]);
			}
		}
		list.Add(scene.name);
		this.loadedScenes = list;
	}

	private void OnSceneUnloaded(Scene scene)
	{
		// Keeps every entry except the unloaded scene's name, so an unknown name leaves the
		// contents unchanged.
		List<string> list = new List<string>(5);
		for (int i = 0; i < this.loadedScenes.Count; i++)
		{
			if (!this.loadedScenes[i].Equals(scene.name))
			{
				list.Add(this.loadedScenes[i]);
			}
		}
		this.loadedScenes = list;
	}

	public bool ContainsScene(string sceneName)
	{
		for (int i = 0; i < this.loadedScenes.Count; i++)
		{
			if (this.loadedScenes[i].Equals(sceneName))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsSceneMissing(string sceneName)
	{
		for (int i = 0; i < this.loadedScenes.Count; i++)
		{
			if (this.loadedScenes[i].Equals(sceneName))
			{
				return false;
			}
		}
		return true;
	}

	private void OnEnable()
	{
		SceneManager.sceneLoaded += new UnityAction<Scene, LoadSceneMode>(this.OnSceneLoaded);
		SceneManager.sceneUnloaded += new UnityAction<Scene>(this.OnSceneUnloaded);
	}

	private void OnDisable()
	{
		SceneManager.sceneLoaded -= new UnityAction<Scene, LoadSceneMode>(this.OnSceneLoaded);
		SceneManager.sceneUnloaded -= new UnityAction<Scene>(this.OnSceneUnloaded);
	}

	private void OnDestroy()
	{
		// Clears the static reference only when it points at this object, so destroying a
		// duplicate leaves the live instance in place.
		if (SceneManagerUtils.instance == this)
		{
			SceneManagerUtils.instance = null;
		}
	}

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public SceneManagerUtils()
	{
	}

	private static SceneManagerUtils instance;

	private List<string> loadedScenes = new List<string>(5);
}
