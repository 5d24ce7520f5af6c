using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR

using UnityEditor;

#endif

[CreateAssetMenu(fileName = "assetAnthologyXHeader", menuName = "ROMANCE/Create assetAnthologyXHeader", order = 1)]
public class AssetAnthologyHeader : ScriptableObject {
    //DO NOT CHANGE
    public int index;
    public int assetsIndex = -1;
    public int prequelIndex = -1;
    public bool syncWithPrequel;
    //DO NOT CHANGE

    public List<int> availableStories;
    public int completedStoryIndexRequirement = -1;
    public int maxStories = 5;
    public List<int> defaultAvatarPacks, avatarScreenAvatarPacks, avatarScreenAvatarExtensionPacks;
    public List<string> inkStatVariables;
    public List<int> inkStatVariablesDefaultValues, inkStatVariablesMinChapter, inkStatVariablesMinStory;

    //Splash Screen
    public List<int> rewardSceneIndices;

    //Other
    public bool ambientFreeAudio, enablePostEffects, ignoreAvatarFilterForLobby, enableSplashScreenAudio, enableIconsPack;

    //Avatar System
    public AvatarCustomizationMode avatarCustomizationType;
    public int autoSuffixAndSyncAvatarsCount;
    public List<CustomAvatarFilteringOptions> customAvatarFilteringOptions = new List<CustomAvatarFilteringOptions>();

    public int GetResolvedAssetsIndex()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public bool ScreenPackListMatchesFromZero(int selectionScreenAvatarPack)
    {
        for (int i = 0 ; i < avatarScreenAvatarPacks.Count ; i++)
        {
            if (avatarScreenAvatarPacks[i] == selectionScreenAvatarPack)
                return true;
        }

        return false;
    }

    public int ResolveAssetsIndex()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public bool IsDefaultPackAbsent(int packOwned)
    {
        for (int i = 0 ; i < defaultAvatarPacks.Count ; i++)
        {
            if (defaultAvatarPacks[i] == packOwned)
                return false;
        }

        return true;
    }

    public int ResolveAssetsIndexOrIndex()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public int ResolveAssetsIndexFallback()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public int FindPreviousStoryIdByIndex(int selectedStory)
    {
        for (int i = 0 ; i < availableStories.Count ; i++)
        {
            if (availableStories[i] == selectedStory)
            {
                if (i > 0)
                    return availableStories[i - 1];
                else return -1;
            }
        }

        return -1;
    }

    public int ResolveAssetsIndexWithFallback()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public bool IsStoryCountAtMaximum(int selectedStory)
    {
        if (availableStories.Count == maxStories && selectedStory >= availableStories.Count)
            return true;

        return false;
    }

    public int ReadAssetsIndexWithDefault()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public bool IsStoryCountCapped(int selectedStory)
    {
        if (availableStories.Count == maxStories && selectedStory >= availableStories.Count)
            return true;

        return false;
    }

    public bool HasDefaultPack(int packOwned)
    {
        for (int i = 0 ; i < defaultAvatarPacks.Count ; i++)
        {
            if (defaultAvatarPacks[i] == packOwned)
                return true;
        }

        return false;
    }

    public bool IsStoryCountFullyReached(int selectedStory)
    {
        if (availableStories.Count == maxStories && selectedStory >= availableStories.Count)
            return true;

        return false;
    }

    public bool IsAvatarMatchedByFilters(AssetAvatarComponent avatar, AssetStoryHeader storyHeader, int type)
    {
        try
        {
            if (avatar != null)
            {
                for (int i = 0 ; i < customAvatarFilteringOptions.Count ; i++)
                {
                    if (customAvatarFilteringOptions[i].avatarFilter == type)
                    {
                        for (int j = 0 ; j < customAvatarFilteringOptions[i].targetedAvatarFilters.Count ; j++)
                        {
                            if (customAvatarFilteringOptions[i].targetedAvatarFilters[j] == avatar.avatarFilter)
                            {
                                if (avatar.type == AvatarPart.body && customAvatarFilteringOptions[i].appliesForTargetBody)
                                {
                                    if ((null != storyHeader && customAvatarFilteringOptions[i].applyInsideStory) ||
                                        (null == storyHeader && customAvatarFilteringOptions[i].applyInsideLobby))

                                        return true;
                                }
                                else if (avatar.type == AvatarPart.face &&
                                         customAvatarFilteringOptions[i].appliesForTargetFace)
                                {
                                    if ((null != storyHeader && customAvatarFilteringOptions[i].applyInsideStory) ||
                                        (null == storyHeader && customAvatarFilteringOptions[i].applyInsideLobby))

                                        return true;
                                }
                                else if (avatar.type == AvatarPart.clothes &&
                                         customAvatarFilteringOptions[i].appliesForTargetClothes)
                                {
                                    if ((null != storyHeader && customAvatarFilteringOptions[i].applyInsideStory) ||
                                        (null == storyHeader && customAvatarFilteringOptions[i].applyInsideLobby))

                                        return true;
                                }
                                else if (avatar.type == AvatarPart.hair &&
                                         customAvatarFilteringOptions[i].appliesForTargetHair)
                                {
                                    if ((null != storyHeader && customAvatarFilteringOptions[i].applyInsideStory) ||
                                        (null == storyHeader && customAvatarFilteringOptions[i].applyInsideLobby))

                                        return true;
                                }
                                else if (avatar.type == AvatarPart.trinket &&
                                         customAvatarFilteringOptions[i].appliesForTargetTrinket)
                                {
                                    if ((null != storyHeader && customAvatarFilteringOptions[i].applyInsideStory) ||
                                        (null == storyHeader && customAvatarFilteringOptions[i].applyInsideLobby))

                                        return true;
                                }
                                else if (avatar.type == AvatarPart.overlay &&
                                         customAvatarFilteringOptions[i].appliesForTargetOverlay)
                                {
                                    if ((null != storyHeader && customAvatarFilteringOptions[i].applyInsideStory) ||
                                        (null == storyHeader && customAvatarFilteringOptions[i].applyInsideLobby))

                                        return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return false;
        }
    }

    public bool HasScreenPackMatch(int selectionScreenAvatarPack)
    {
        for (int i = 0 ; i < avatarScreenAvatarPacks.Count ; i++)
        {
            if (avatarScreenAvatarPacks[i] == selectionScreenAvatarPack)
                return true;
        }

        return false;
    }

    public bool IsScreenPackListed(int selectionScreenAvatarPack)
    {
        for (int i = 0 ; i < avatarScreenAvatarPacks.Count ; i++)
        {
            if (avatarScreenAvatarPacks[i] == selectionScreenAvatarPack)
                return true;
        }

        return false;
    }

    public int GetAssetsIndexOrDefault()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public int FetchAssetsIndexOrIndex()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public int FetchAssetsIndex()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public bool IsStoryRosterSaturated(int selectedStory)
    {
        if (availableStories.Count == maxStories && selectedStory >= availableStories.Count)
            return true;

        return false;
    }

    public int ReadAssetsIndex()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public bool ScreenPackCheckMissingFromZero(int selectionScreenAvatarPack)
    {
        for (int i = 0 ; i < avatarScreenAvatarPacks.Count ; i++)
        {
            if (avatarScreenAvatarPacks[i] == selectionScreenAvatarPack)
                return false;
        }

        return true;
    }

    public bool IsStoryRosterComplete(int selectedStory)
    {
        if (availableStories.Count == maxStories && selectedStory >= availableStories.Count)
            return true;

        return false;
    }

    public int GetStoryBeforeAtStart(int selectedStory)
    {
        for (int i = 0 ; i < availableStories.Count ; i++)
        {
            if (availableStories[i] == selectedStory)
            {
                if (i > 0)
                    return availableStories[i - 1];
                else return -1;
            }
        }

        return -1;
    }

    public int ReadAssetsIndexOrDefault()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }

    public bool IsDefaultPackNotListed(int packOwned)
    {
        for (int i = 0 ; i < defaultAvatarPacks.Count ; i++)
        {
            if (defaultAvatarPacks[i] == packOwned)
                return false;
        }

        return true;
    }

    public bool ScreenPackCheckMissingAll(int selectionScreenAvatarPack)
    {
        for (int i = 0 ; i < avatarScreenAvatarPacks.Count ; i++)
        {
            if (avatarScreenAvatarPacks[i] == selectionScreenAvatarPack)
                return false;
        }

        return true;
    }

    public int FetchAssetsIndexFallback()
    {
        if (assetsIndex >= 0)
            return assetsIndex;
        return index;
    }
}
