/*
 * Holds a scene's story NPC and item assets, its back, front and layer environment managers and a
 * chapter ink asset, and passes scene-change calls on to them. Start calls NormalizeStoryFields13
 * on each NPC asset once. SetOnDemandResourcesCheckpointIndex passes a checkpoint to the NPCs and
 * to all three environment lists, while SaveSceneAndAssetBundleName reaches only the back and
 * front environment lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneStoryAssetPackManager : MonoBehaviour {
	public List<AssetStoryItem> storyItemsAssets = new List<AssetStoryItem>();
	public List<AssetStoryNpc> storyNpcAssets = new List<AssetStoryNpc>();
	public List<StoryEnvironmentManager> environmentsBackList = new List<StoryEnvironmentManager>();
	public List<StoryEnvironmentManager> environmentsFrontList = new List<StoryEnvironmentManager>();
	public List<StoryEnvironmentLayerManager> environmentsLayersList = new List<StoryEnvironmentLayerManager>();
	public TextAsset chapterInk;
	void Start () {
		for (int i = 0; i < storyNpcAssets.Count; i++) {
			storyNpcAssets [i].NormalizeStoryFields13 ();
		}
	}
	#region Story flow events
	/// <summary>
	/// Functions relating to Asset Bundles
	/// </summary>
	public void SetOnDemandResourcesCheckpointIndex (int checkpoint) {
		// NPC assets take the checkpoint through SetCheckpointIndex08 rather than the method the
		// environment managers share; the item assets are not sent it.
		for (int i = 0; i < storyNpcAssets.Count; i++) {
			storyNpcAssets [i].SetCheckpointIndex08 (checkpoint);
		}
		for (int i = 0; i < environmentsBackList.Count; i++) {
			environmentsBackList [i].SetOnDemandResourcesCheckpointIndex (checkpoint);
		}
		for (int i = 0; i < environmentsFrontList.Count; i++) {
			environmentsFrontList [i].SetOnDemandResourcesCheckpointIndex (checkpoint);
		}
		for (int i = 0; i < environmentsLayersList.Count; i++) {
			environmentsLayersList [i].SetOnDemandResourcesCheckpointIndex (checkpoint);
		}
	}
	public void SaveSceneAndAssetBundleName (string sceneName, int checkpoint) {
		// Send to relevant objects info about next scene while loading assetbundle
		// Eg. on changing environment, environment needs to know what background or foreground art to load
		for (int i = 0; i < environmentsBackList.Count; i++) {
			environmentsBackList [i].SaveSceneAndAssetBundleName (sceneName, checkpoint);
		}
		// Layer managers get no call here, unlike in SetOnDemandResourcesCheckpointIndex.
		for (int i = 0; i < environmentsFrontList.Count; i++) {
			environmentsFrontList [i].SaveSceneAndAssetBundleName (sceneName, checkpoint);
		}
	}
	#endregion
}
