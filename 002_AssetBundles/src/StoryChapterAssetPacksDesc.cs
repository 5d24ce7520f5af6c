using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marked serializable so Unity stores these public fields with the chapter data.
/// </summary>
[Serializable]
public class StoryChapterAssetPacksDesc
{
    public List<int> avatarExtensionPacks;

    public List<string> onDemandResourcesHints;

    public bool forceOnDemandForAllDevices = false;

    public bool forceOnDemandForLowEndDevices = false;
    
    public List<string> excludedResourcesHints;

    public List<StoryChapterAssetPackInfo> assetPacks;
    
    public List<StoryChapterAssetPackInfo> assetPacksMusic;
    
    public List<StoryChapterAssetPackInfo> assetPacksSfx;
    
    public List<StoryChapterAssetPackInfo> assetPacksVideo;
    
    public bool skipLoadKeepAliveBundlesForDefaultCompression;
    public bool skipLoadKeepAliveBundlesForLowEndDevices;

    public List<StoryInkRevision2> inkRevisions;
    
    public List<int> avatarPacks;

    public int lootCount;
    public bool preloadAvatarScene;
    public bool skipLoadSfxForLow;
    public bool skipLoadSfxForMid;
    public bool skipLoadSfxForHigh;
    /// <summary>
    /// Defaults to -1 rather than 0, so a newly created description can be told apart from one set
    /// to index 0.
    /// </summary>
    public int customRewardSceneIndex = -1;
}
