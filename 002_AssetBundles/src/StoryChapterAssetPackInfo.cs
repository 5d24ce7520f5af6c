/*
 * Serializable settings for one story chapter's asset pack; storyIndexOptional defaults to -1
 * unless assigned.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StoryChapterAssetPackInfo
{
    public int index;
    public bool keepAlive;
    public List<OnDemandResourcesCheckpoint> onDemandResourcesCheckpoints;
    public int storyIndexOptional = -1;
}
