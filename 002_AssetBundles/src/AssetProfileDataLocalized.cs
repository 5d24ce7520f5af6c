/*
 * A ScriptableObject asset that holds a list of sprites and finds one either by exact name or by a
 * name suffix made of a fixed prefix plus a story id. Exact-name lookups use List.Find, so they
 * return the first match or null when nothing matches. Suffix lookups scan the list in order and
 * return the first hit. When nothing matches, they return a fixed element, index 0 or 1, so the
 * list must hold at least two sprites for every method to be callable. Some scans start at index 1
 * and never consider the first sprite.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "assetProfileDataLocalizedX", menuName = "ROMANCE/Create assetProfileDataLocalizedX", order = 1)]
public class AssetProfileDataLocalized : ScriptableObject
{
    public List<Sprite> publicProfileStories;

    public Sprite FindSpriteByKey(string spriteName)
    {
        // Compares the whole name, case-sensitively; with duplicate names the earliest one wins.
        return publicProfileStories.Find((Sprite n) => n.name == spriteName);
    }

    public Sprite FindFsvSprite(int storyId)
    {
        for (int i = 0; i < publicProfileStories.Count; i++)
        {
            // Matching is by suffix only, so storyId 12 matches any name ending in "fsv12",
            // whatever precedes it.
            if (publicProfileStories[i].name.EndsWith("fsv" + storyId))
            {
                return publicProfileStories[i];
            }
        }
        // Fallback when no name matches: the first sprite rather than null.
        return publicProfileStories[0];
    }

    public Sprite FindYSprite(int storyId)
    {
        for (int i = 0; i < publicProfileStories.Count; i++)
        {
            // The one-letter prefix matches broadly: for storyId 12, a name like "story12" also
            // ends in "y12" and is returned if it comes first.
            if (publicProfileStories[i].name.EndsWith("y" + storyId))
            {
                return publicProfileStories[i];
            }
        }
        return publicProfileStories[0];
    }

    public Sprite FindOffSprite(int storyId)
    {
        for (int i = 0; i < publicProfileStories.Count; i++)
        {
            if (publicProfileStories[i].name.EndsWith("off" + storyId))
            {
                return publicProfileStories[i];
            }
        }
        return publicProfileStories[0];
    }

    public Sprite FindSpriteByLookup(string spriteName)
    {
        return publicProfileStories.Find((Sprite n) => n.name == spriteName);
    }

    public Sprite FindLckSprite(int storyId)
    {
        for (int i = 0; i < publicProfileStories.Count; i++)
        {
            if (publicProfileStories[i].name.EndsWith("lck" + storyId))
            {
                return publicProfileStories[i];
            }
        }
        return publicProfileStories[0];
    }

    public Sprite FindLoopSprite(int storyId)
    {
        // Starts at index 1, so element 0 is never returned by a match, and the fallback is
        // element 1.
        for (int i = 1; i < publicProfileStories.Count; i++)
        {
            if (publicProfileStories[i].name.EndsWith("loop" + storyId))
            {
                return publicProfileStories[i];
            }
        }
        return publicProfileStories[1];
    }

    public Sprite FindSpriteByAlias(string storyName)
    {
        return publicProfileStories.Find((Sprite n) => n.name == storyName);
    }

    public Sprite FindSpriteByPath(string spriteName)
    {
        return publicProfileStories.Find((Sprite n) => n.name == spriteName);
    }

    public Sprite FindContinueSprite(int storyId)
    {
        // Scans from index 1 but falls back to element 0.
        for (int i = 1; i < publicProfileStories.Count; i++)
        {
            if (publicProfileStories[i].name.EndsWith("continue" + storyId))
            {
                return publicProfileStories[i];
            }
        }
        return publicProfileStories[0];
    }

    public Sprite FindNumberedSprite(int storyId)
    {
        for (int i = 1; i < publicProfileStories.Count; i++)
        {
            // The prefix is empty, so any name ending in the id's digits matches: storyId 2
            // matches "fsv12" and "loop2" alike, and the earliest such sprite from index 1 on
            // wins.
            if (publicProfileStories[i].name.EndsWith("" + storyId))
            {
                return publicProfileStories[i];
            }
        }
        return publicProfileStories[1];
    }

    public Sprite FindStoryCharSprite(int storyId)
    {
        for (int i = 0; i < publicProfileStories.Count; i++)
        {
            // EndsWith is case-sensitive here, so a lowercase "storyxchary" suffix would not
            // match.
            if (publicProfileStories[i].name.EndsWith("storyXcharY" + storyId))
            {
                return publicProfileStories[i];
            }
        }
        return publicProfileStories[0];
    }

    public Sprite FindSpriteByName(string spriteName)
    {
        return publicProfileStories.Find((Sprite n) => n.name == spriteName);
    }

    public Sprite FindPopupHideSprite(int storyId)
    {
        // Scans from index 1 but falls back to element 0.
        for (int i = 1; i < publicProfileStories.Count; i++)
        {
            if (publicProfileStories[i].name.EndsWith("OnGenericPopupManagerHide" + storyId))
            {
                return publicProfileStories[i];
            }
        }
        return publicProfileStories[0];
    }

    public Sprite FindRewardTitleSprite(int storyId)
    {
        for (int i = 0; i < publicProfileStories.Count; i++)
        {
            if (publicProfileStories[i].name.EndsWith("rewardtitle" + storyId))
            {
                return publicProfileStories[i];
            }
        }
        // Scans from index 0 but falls back to element 1.
        return publicProfileStories[1];
    }
}
