/*
 * Keeps one registry of VideoContainer objects that lasts across scenes, and finds a VideoClip, or
 * the container that holds it, by name. The static accessor looks up the scene's VideoManager
 * lazily and caches it until that object is destroyed. Callers register and unregister containers,
 * and lookups scan them in registration order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class VideoManager : MonoBehaviour {
	static VideoManager instance;
	List<VideoContainer> vcList = new List<VideoContainer>();

	public static VideoManager Instance {
		get {
			if(!instance){
				// Searches the scene only when the cached reference is null or destroyed.
				instance = FindObjectOfType(typeof (VideoManager)) as VideoManager;
				if(!instance)
					AppUtilities.DiscardNoticeJ("There needs to be one active VideoManager script on a GameObject in your scene.");
			}
			return instance;
		}
	}

	public static bool IsInitialized () {
		if(null == instance){
			instance = FindObjectOfType(typeof (VideoManager)) as VideoManager;
		}
		return instance != null;
	}

	public static bool IsAvailable () {
		// Unlike IsInitialized, this goes through Instance, so a missing manager also triggers its
		// notice.
		if(null == Instance){
			return false;
		}
		return true;
	}

	// ********** Mono Behavior **********
	void Awake () {
		// Keeps the manager and its registry alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
	}

	void Start () {
	}

	void OnDestroy () {
		// Clears the cache only if this object is the cached one, so destroying a second copy
		// leaves it intact.
		if(instance == this){
			instance = null;
		}
	}

	public void RegisterVideoContainer (VideoContainer vc) {
		// A container that is already in the list is not added twice.
		for(int i = 0; i < vcList.Count; i++){
			if(vcList[i] == vc){
				return;
			}
		}
		vcList.Add(vc);
	}

	public void UnregisterVideoContainer (VideoContainer vc) {
		for(int i = 0; i < vcList.Count; i++){
			if(vcList[i] == vc){
				vcList.RemoveAt(i);
				return;
			}
		}
	}

	public VideoClip SearchContainersForVideoClip (string clipName) {
		for(int i = 0; i < vcList.Count; i++){
			if(null != vcList[i]){
				for(int j = 0; j < vcList[i].clipList.Count; j++){
					// Names must match exactly, case included; if a name repeats, the first
					// container in the list wins.
					if(null != vcList[i].clipList[j] && vcList[i].clipList[j].name.Equals(clipName)){
						return vcList[i].clipList[j];
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same search as SearchContainersForVideoClip but returns the container that owns the
	/// clip, or null if none matches.
	/// </summary>
	public VideoContainer GetContainerForVideoClip (string clipName) {
		for(int i = 0; i < vcList.Count; i++){
			if(null != vcList[i]){
				for(int j = 0; j < vcList[i].clipList.Count; j++){
					if(null != vcList[i].clipList[j] && vcList[i].clipList[j].name.Equals(clipName)){
						return vcList[i];
					}
				}
			}
		}
		return null;
	}
}
