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
    /// <summary>
    /// Drops the on-demand checkpoints of the chapter's story asset packs, before the chapter's
    /// on-demand hints add them again.
    /// </summary>
    public void ClearOnDemandCheckpoints()
    {
        for (int i = 0; i < assetPacks.Count; i++)
        {
            assetPacks[i].onDemandResourcesCheckpoints = new List<OnDemandResourcesCheckpoint>();
        }
    }

    /// <summary>
    /// One on-demand hint "pack,minInkRevision,story,checkpoint": the asset pack with that index
    /// gets a checkpoint. A hint for the chapter's own story goes to packs with no story number,
    /// another story's hint to the packs that carry that story number. Hints are appended in the
    /// order given, which keeps minInkRevision rising as the readers expect.
    /// </summary>
    public void AddOnDemandCheckpoint(int packIndex, int minInkRevision, int storyIndex, int checkpointIndex, bool isCurrentStory)
    {
        for (int i = 0; i < assetPacks.Count; i++)
        {
            if (assetPacks[i].index == packIndex && (isCurrentStory ? assetPacks[i].storyIndexOptional < 0 : assetPacks[i].storyIndexOptional == storyIndex))
            {
                OnDemandResourcesCheckpoint checkpoint = new OnDemandResourcesCheckpoint();
                checkpoint.minInkRevision = minInkRevision;
                checkpoint.checkpointIndex = checkpointIndex;
                if (null == assetPacks[i].onDemandResourcesCheckpoints)
                {
                    assetPacks[i].onDemandResourcesCheckpoints = new List<OnDemandResourcesCheckpoint>();
                }
                assetPacks[i].onDemandResourcesCheckpoints.Add(checkpoint);
            }
        }
    }
}
