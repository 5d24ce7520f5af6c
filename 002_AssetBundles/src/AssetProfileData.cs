/*
 * Holds the profile theme, character and cutscene sprites, the offensive-word text assets and two
 * JSON balance files, and serves lookups either from the lists set in the inspector or from
 * per-bundle shards. Register calls put each pack's three sprite lists into arrays indexed by the
 * pack's index. Once all three arrays exist, the AreShardsReady and AreShardsLoaded checks move
 * the lookups that use them onto shard data. Merge calls flatten theme and character shards into
 * the loaded lists that getters and random pickers read, and Reset calls drop all shard state. The
 * JSON loaders parse their text asset once and cache the result in a field that every loader of
 * that kind shares.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
/// <summary>
/// The attribute lets the Unity editor create instances of this asset from its Create menu, under
/// the given menu path and with the given default file name and sort order.
/// </summary>
[CreateAssetMenu(fileName = "assetProfileData", menuName = "ROMANCE/Create assetProfileData", order = 1)]
public class AssetProfileData : ScriptableObject
{
    /// <summary>
    /// Theme sprites set in the inspector. Getters, pickers and name lookups read this list while
    /// the shard arrays are null, which is before any Register call and after any Reset.
    /// </summary>
    public List<Sprite> publicProfileThemes;

    /// <summary>
    /// Character sprites set in the inspector. Name lookups search this list with List.Find while
    /// no shard arrays are allocated; a miss returns null.
    /// </summary>
    public List<Sprite> publicProfileChars;

    /// <summary>
    /// Cutscene sprites set in the inspector. FindCutsceneSpriteByEnv scans this list by name
    /// suffix when shards are not allocated.
    /// </summary>
    public List<Sprite> publicProfileCutscenes;
                                    
    /// <summary>
    /// Each slot holds one pack's theme list at that pack's index. The array is sized
    /// maxProfileThemeCountForASharedAssetBundleIfInUse + 1 on the first registration, and a null
    /// slot means no pack was registered there.
    /// </summary>
    private List<Sprite>[] _publicProfileThemesSharded;   // split in multiple asset bundles  

    /// <summary>
    /// Character lists per pack index. Name lookups search one slot directly, chosen from the
    /// digits of the requested name, instead of the merged list.
    /// </summary>
    private List<Sprite>[] _publicProfileCharsSharded;   // split in multiple asset bundles 

    /// <summary>
    /// Cutscene lists per pack index. They are never merged into a flat list, so cutscene lookups
    /// go straight to the slot that StoryBundleLookup yields for a story index.
    /// </summary>
    private List<Sprite>[] _publicProfileCutscenesSharded;
                                        
    /// <summary>
    /// This field has no initializer, so it is null until a Reset or the first Register assigns an
    /// empty list. A Merge call only adds to it while it is still empty.
    /// </summary>
    private List<Sprite> _publicProfileThemes;            // when sharding with asset bundles dynamic load, publicProfile** will be compiled lists of all contents from **Sharded 

    /// <summary>
    /// Merged character list. It follows the same rules as the theme list above: it starts null, a
    /// Reset or Register empties it, and a Merge fills it once.
    /// </summary>
    private List<Sprite> _publicProfileChars;

    /// <summary>
    /// Offensive-word assets matched by asset name against a Language value's name. The fallback
    /// reads a fixed index, so the list needs enough entries for that index.
    /// </summary>
    public List<TextAsset> offensiveWords;

    /// <summary>
    /// JSON text that the JSONArray loaders parse. The root must be an object, because each loader
    /// casts it to JSONObject.
    /// </summary>
    public TextAsset topMatchBalance;
    /// <summary>
    /// JSON text that the List&lt;string&gt; loaders parse into availableAchievementsBalanceList.
    /// </summary>
    public TextAsset availableAchievementsBalance;
    /// <summary>
    /// Cache shared by every JSONArray loader. The first loader that succeeds stores the array
    /// found under its own key, and every later call to any loader returns that same array without
    /// parsing again.
    /// </summary>
    private JSONArray topMatchBalanceJsonArray;

    /// <summary>
    /// Shared by all List&lt;string&gt; loaders and filled only while it is empty, so the first
    /// loader to add entries decides the contents for all of them. A parse failure partway through
    /// leaves a partial list that is never refilled.
    /// </summary>
    private List<string> availableAchievementsBalanceList = new List<string>();
    /// <summary>
    /// Nulls all three shard arrays so both readiness checks return false and lookups fall back to
    /// the inspector lists. The loaded lists get fresh empty instances instead of null, so a later
    /// Merge can read their Count.
    /// </summary>
    public void ResetProfileStoreE()
    {
        _publicProfileThemesSharded = null;
        _publicProfileCharsSharded = null;
        _publicProfileCutscenesSharded = null;

        _publicProfileThemes = new List<Sprite>();
        _publicProfileChars = new List<Sprite>();
    }

    /// <summary>
    /// Same effect as ResetProfileStoreE. After it, the next Register call allocates all three
    /// shard arrays again at the size that call passes in.
    /// </summary>
    public void ResetProfileStoreC()
    {
        _publicProfileThemesSharded = null;
        _publicProfileCharsSharded = null;
        _publicProfileCutscenesSharded = null;

        _publicProfileThemes = new List<Sprite>();
        _publicProfileChars = new List<Sprite>();
    }

    /// <summary>
    /// Same reset. Lists handed out earlier by the getters keep their old contents, because this
    /// swaps in new list objects instead of clearing the existing ones.
    /// </summary>
    public void ResetProfileCaches()
    {
        _publicProfileThemesSharded = null;
        _publicProfileCharsSharded = null;
        _publicProfileCutscenesSharded = null;

        _publicProfileThemes = new List<Sprite>();
        _publicProfileChars = new List<Sprite>();
    }

    /// <summary>
    /// Same reset. Cutscene shards are dropped together with theme and character shards, so
    /// cutscene lookups also fall back to the inspector list.
    /// </summary>
    public void ResetShardsAndLoaded()
    {
        _publicProfileThemesSharded = null;
        _publicProfileCharsSharded = null;
        _publicProfileCutscenesSharded = null;

        _publicProfileThemes = new List<Sprite>();
        _publicProfileChars = new List<Sprite>();
    }

    /// <summary>
    /// Same reset. Calling it twice leaves the same state as calling it once, with null shard
    /// arrays and two empty loaded lists.
    /// </summary>
    public void ClearAllProfileCaches()
    {
        _publicProfileThemesSharded = null;
        _publicProfileCharsSharded = null;
        _publicProfileCutscenesSharded = null;

        _publicProfileThemes = new List<Sprite>();
        _publicProfileChars = new List<Sprite>();
    }

    /// <summary>
    /// Same reset as the methods above. Any pack has to be registered again before shard lookups
    /// can find its sprites.
    /// </summary>
    public void ResetCachesStep()
    {
        _publicProfileThemesSharded = null;
        _publicProfileCharsSharded = null;
        _publicProfileCutscenesSharded = null;

        _publicProfileThemes = new List<Sprite>();
        _publicProfileChars = new List<Sprite>();
    }

    /// <summary>
    /// Same reset. Readiness checks return false until the next Register call.
    /// </summary>
    public void ResetProfileStoreB()
    {
        _publicProfileThemesSharded = null;
        _publicProfileCharsSharded = null;
        _publicProfileCutscenesSharded = null;

        _publicProfileThemes = new List<Sprite>();
        _publicProfileChars = new List<Sprite>();
    }

    /// <summary>
    /// Same reset. Themes and characters registered before it must be registered and merged again.
    /// </summary>
    public void ResetProfileStoreA()
    {
        _publicProfileThemesSharded = null;
        _publicProfileCharsSharded = null;
        _publicProfileCutscenesSharded = null;

        _publicProfileThemes = new List<Sprite>();
        _publicProfileChars = new List<Sprite>();
    }

    /// <summary>
    /// Same reset as every other Reset method here.
    /// </summary>
    public void ResetProfileStoreD()
    {
        _publicProfileThemesSharded = null;
        _publicProfileCharsSharded = null;
        _publicProfileCutscenesSharded = null;

        _publicProfileThemes = new List<Sprite>();
        _publicProfileChars = new List<Sprite>();
    }

    /// <summary>
    /// Flattens the registered shards into the loaded lists in slot order, reading themes from
    /// index 0 and characters from index 1 upward and skipping null slots. Each list is filled only
    /// while it is empty, so a second call adds nothing, and packs registered after a merge stay
    /// out of the flat lists until a Reset. For example, theme slots holding lists of 2 sprites,
    /// null and 3 sprites produce a loaded list of 5.
    /// </summary>
    public void MergeShardsIntoLoaded()
    {
        // The null test skips merging when no Register call has allocated the arrays. The Count
        // read needs the loaded list to be non-null, which a prior Reset or Register ensures.
        if (_publicProfileThemes.Count == 0 && null != _publicProfileThemesSharded)
        {
            for (int i = 0; i < _publicProfileThemesSharded.Length; i++)
            {
                if (null != _publicProfileThemesSharded[i])
                    _publicProfileThemes.AddRange(_publicProfileThemesSharded[i]);
            }
        }
        if (_publicProfileChars.Count == 0 && null != _publicProfileCharsSharded)
        {
            for (int i = 1; i < _publicProfileCharsSharded.Length; i++)
            {
                if (null != _publicProfileCharsSharded[i])
                    _publicProfileChars.AddRange(_publicProfileCharsSharded[i]);
            }
        }
    }

    /// <summary>
    /// Same merge, but themes are read from index 1 upward and characters from index 0 upward,
    /// again only into lists that are still empty.
    /// </summary>
    public void MergeShardsIntoLoadedA()
    {
        if (_publicProfileThemes.Count == 0 && null != _publicProfileThemesSharded)
        {
            for (int i = 1; i < _publicProfileThemesSharded.Length; i++)
            {
                if (null != _publicProfileThemesSharded[i])
                    _publicProfileThemes.AddRange(_publicProfileThemesSharded[i]);
            }
        }
        if (_publicProfileChars.Count == 0 && null != _publicProfileCharsSharded)
        {
            for (int i = 0; i < _publicProfileCharsSharded.Length; i++)
            {
                if (null != _publicProfileCharsSharded[i])
                    _publicProfileChars.AddRange(_publicProfileCharsSharded[i]);
            }
        }
    }

    /// <summary>
    /// Same merge with both loops starting at slot 0, so every filled slot of both arrays is
    /// appended in index order.
    /// </summary>
    public void MergeAllShardsIntoLoaded()
    {
        if (_publicProfileThemes.Count == 0 && null != _publicProfileThemesSharded)
        {
            for (int i = 0; i < _publicProfileThemesSharded.Length; i++)
            {
                if (null != _publicProfileThemesSharded[i])
                    _publicProfileThemes.AddRange(_publicProfileThemesSharded[i]);
            }
        }
        if (_publicProfileChars.Count == 0 && null != _publicProfileCharsSharded)
        {
            for (int i = 0; i < _publicProfileCharsSharded.Length; i++)
            {
                if (null != _publicProfileCharsSharded[i])
                    _publicProfileChars.AddRange(_publicProfileCharsSharded[i]);
            }
        }
    }

    /// <summary>
    /// Files one pack's theme, character and cutscene lists into the shard slot at the pack's
    /// index, allocating the shard arrays on first use. Registering makes the readiness checks
    /// true, but the getters and random pickers read the loaded lists, which stay empty until a
    /// Merge call.
    /// </summary>
    public void RegisterProfilePackPlain(AssetProfilePack _profilePackAsset, int maxProfileThemeCountForASharedAssetBundleIfInUse)
    {
        // A null pack is only logged, and nothing is allocated or filled.
        if (null == _profilePackAsset)
        {
            AppUtilities.DiscardNoticeJ("flame");
            return;
        }
        // A pack whose three lists are all empty is logged but still registered. Its empty lists
        // then take the slots and block any later pack with the same index.
        if (_profilePackAsset.publicProfileThemes.Count == 0 && _profilePackAsset.publicProfileChars.Count == 0 && _profilePackAsset.publicProfileCutscenes.Count == 0)
            AppUtilities.DiscardNoticeE("item" + _profilePackAsset.index.ToString() + "GalriNixManagerBridge.Instance() - there needs to be one active GalriNixManagerBridge script on a GameObject in your scene.");
        // If any of the three arrays is missing, all three are rebuilt and both loaded lists are
        // emptied, which drops slots that earlier calls had filled.
        if (null == _publicProfileThemesSharded || null == _publicProfileCharsSharded || null == _publicProfileCutscenesSharded)
        {
            // The size is max + 1 so that indices 0 through max are valid; for example, max 4
            // gives 5 slots. A pack index above max or below 0 throws IndexOutOfRangeException,
            // which is not caught here. A later call with a larger max does not resize arrays that
            // already exist.
            _publicProfileThemesSharded = new List<Sprite>[maxProfileThemeCountForASharedAssetBundleIfInUse + 1];
            _publicProfileCharsSharded = new List<Sprite>[maxProfileThemeCountForASharedAssetBundleIfInUse + 1];
            _publicProfileCutscenesSharded = new List<Sprite>[maxProfileThemeCountForASharedAssetBundleIfInUse + 1];

            for (int i = 0; i < maxProfileThemeCountForASharedAssetBundleIfInUse + 1; i++)
            {
                _publicProfileThemesSharded[i] = null;
                _publicProfileCharsSharded[i] = null;
                _publicProfileCutscenesSharded[i] = null;
            }

            _publicProfileThemes = new List<Sprite>();
            _publicProfileChars = new List<Sprite>();
        }
        // The first registration for an index wins, because a filled slot is never overwritten.
        // The pack's list is stored by reference, so later changes to that list show through the
        // shard.
        if (null != _profilePackAsset.publicProfileThemes && null == _publicProfileThemesSharded[_profilePackAsset.index])
        {
            _publicProfileThemesSharded[_profilePackAsset.index] = _profilePackAsset.publicProfileThemes;
        }
        if (null != _profilePackAsset.publicProfileChars && null == _publicProfileCharsSharded[_profilePackAsset.index])
        {
            _publicProfileCharsSharded[_profilePackAsset.index] = _profilePackAsset.publicProfileChars;
        }
        if (null != _profilePackAsset.publicProfileCutscenes && null == _publicProfileCutscenesSharded[_profilePackAsset.index])
        {
            _publicProfileCutscenesSharded[_profilePackAsset.index] = _profilePackAsset.publicProfileCutscenes;
        }
    }

    /// <summary>
    /// Same registration logic as RegisterProfilePackPlain, including the allocation rule and
    /// first-wins slots. Only the logged text differs.
    /// </summary>
    public void RegisterProfilePackStrict(AssetProfilePack _profilePackAsset, int maxProfileThemeCountForASharedAssetBundleIfInUse)
    {
        if (null == _profilePackAsset)
        {
            AppUtilities.DiscardNoticeJ("AssetProfileData.RegisterProfilePack(): _profilePackAsset is null");
            return;
        }
        if (_profilePackAsset.publicProfileThemes.Count == 0 && _profilePackAsset.publicProfileChars.Count == 0 && _profilePackAsset.publicProfileCutscenes.Count == 0)
            AppUtilities.DiscardNoticeJ("AssetProfileData.RegisterProfilePack(): _profilePackAsset (" + _profilePackAsset.index.ToString() + ") is missing data");
        // Because any single missing array triggers this branch, a partial state rebuilds all
        // three arrays and empties the loaded lists.
        if (null == _publicProfileThemesSharded || null == _publicProfileCharsSharded || null == _publicProfileCutscenesSharded)
        {
            _publicProfileThemesSharded = new List<Sprite>[maxProfileThemeCountForASharedAssetBundleIfInUse + 1];
            _publicProfileCharsSharded = new List<Sprite>[maxProfileThemeCountForASharedAssetBundleIfInUse + 1];
            _publicProfileCutscenesSharded = new List<Sprite>[maxProfileThemeCountForASharedAssetBundleIfInUse + 1];

            for (int i = 0; i < maxProfileThemeCountForASharedAssetBundleIfInUse + 1; i++)
            {
                _publicProfileThemesSharded[i] = null;
                _publicProfileCharsSharded[i] = null;
                _publicProfileCutscenesSharded[i] = null;
            }

            _publicProfileThemes = new List<Sprite>();
            _publicProfileChars = new List<Sprite>();
        }
        // A filled slot is left alone, so a pack cannot replace its sprites at the same index
        // without a Reset first.
        if (null != _profilePackAsset.publicProfileThemes && null == _publicProfileThemesSharded[_profilePackAsset.index])
        {
            _publicProfileThemesSharded[_profilePackAsset.index] = _profilePackAsset.publicProfileThemes;
        }
        if (null != _profilePackAsset.publicProfileChars && null == _publicProfileCharsSharded[_profilePackAsset.index])
        {
            _publicProfileCharsSharded[_profilePackAsset.index] = _profilePackAsset.publicProfileChars;
        }
        if (null != _profilePackAsset.publicProfileCutscenes && null == _publicProfileCutscenesSharded[_profilePackAsset.index])
        {
            _publicProfileCutscenesSharded[_profilePackAsset.index] = _profilePackAsset.publicProfileCutscenes;
        }
    }

    /// <summary>
    /// Returns the merged character list while the shard arrays exist, and the inspector list
    /// otherwise. In shard mode the list is empty until a Merge call, even when the shards hold
    /// sprites.
    /// </summary>
    public List<Sprite> GetCharListOrLoaded()
    {
		if (AreShardsReady())
			return _publicProfileChars;
		return publicProfileChars;
    }

    /// <summary>
    /// Returns the merged theme list when the shards are allocated, and the inspector themes
    /// otherwise. The caller gets the list itself, so changes made by the caller change this
    /// asset's state.
    /// </summary>
    public List<Sprite> GetThemeListByCheck()
    {
        if (AreShardsReady())
            return _publicProfileThemes;
        return publicProfileThemes;
    }

    /// <summary>
    /// Character list chosen by AreShardsReady, the same test that GetCharListOrLoaded uses.
    /// </summary>
    public List<Sprite> GetCharListByState()
    {
        if (AreShardsReady())
            return _publicProfileChars;
        return publicProfileChars;
    }

    /// <summary>
    /// Theme list chosen by AreShardsReady. An empty result in shard mode means Merge has not run
    /// since the last Reset or reallocation.
    /// </summary>
    public List<Sprite> GetThemeListByReady()
    {
        if (AreShardsReady())
            return _publicProfileThemes;
        return publicProfileThemes;
    }

    /// <summary>
    /// Theme list chosen by the readiness check. It returns the same object as the other theme
    /// getters that use AreShardsReady.
    /// </summary>
    public List<Sprite> GetThemeListIfReady()
    {
        if (AreShardsReady())
            return _publicProfileThemes;
        return publicProfileThemes;
    }

    /// <summary>
    /// Theme list chosen by AreShardsReady. The loaded list only holds the slots the last Merge
    /// variant read.
    /// </summary>
    public List<Sprite> GetThemeListOrLoaded()
    {
        if (AreShardsReady())
            return _publicProfileThemes;
        return publicProfileThemes;
    }

    /// <summary>
    /// Character list chosen by AreShardsReady. It gives the same result as GetCharListByState.
    /// </summary>
    public List<Sprite> GetCharListByNotReady()
    {
        if (AreShardsReady())
            return _publicProfileChars;
        return publicProfileChars;
    }

    /// <summary>
    /// Theme list chosen by AreShardsLoaded, whose test matches AreShardsReady, so the result
    /// matches the other theme getters.
    /// </summary>
    public List<Sprite> GetThemeListByState()
    {
        if (AreShardsLoaded())
            return _publicProfileThemes;
        return publicProfileThemes;
    }

    /// <summary>
    /// Character list chosen by AreShardsReady. In shard mode it holds only what a Merge call
    /// added.
    /// </summary>
    public List<Sprite> GetCharListByLoadedState()
    {
        if (AreShardsReady())
            return _publicProfileChars;
        return publicProfileChars;
    }

    /// <summary>
    /// Character list chosen by AreShardsReady. The caller receives the live list reference.
    /// </summary>
    public List<Sprite> GetCharListByReadyFlag()
    {
        if (AreShardsReady())
            return _publicProfileChars;
        return publicProfileChars;
    }

    /// <summary>
    /// Chooses between the two character lists by IsShardedLookupEnabled instead of the readiness
    /// checks.
    /// </summary>
    public List<Sprite> GetCharSprites()
    {
		if (IsShardedLookupEnabled())
			return _publicProfileChars;
		return publicProfileChars;
    }

    /// <summary>
    /// Theme list chosen by AreShardsReady, like the other theme getters above.
    /// </summary>
    public List<Sprite> GetThemeListByReadyFlag()
    {
        if (AreShardsReady())
            return _publicProfileThemes;
        return publicProfileThemes;
    }

    /// <summary>
    /// Scans the assets in order and returns the first one whose name exactly matches the enum
    /// value's name, using an ordinal, case-sensitive string comparison. With no match it returns
    /// the element at index 1, so fewer than two entries make the indexer throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public TextAsset FindOffensiveWordsByType(Language offensiveWordsType)
    {
        for (int i = 0; i < offensiveWords.Count; i++)
        {
            if (offensiveWords[i].name.Equals(offensiveWordsType.ToString()))
                return offensiveWords[i];
        }

        return offensiveWords[1];
    }

    /// <summary>
    /// Same scan, but the expected asset name is the enum name followed by "s". With no match it
    /// also returns index 1.
    /// </summary>
    public TextAsset FindOffensiveWordsBySuffix(Language offensiveWordsType)
    {
        for (int i = 0; i < offensiveWords.Count; i++)
        {
            if (offensiveWords[i].name.Equals(offensiveWordsType.ToString() + "s"))
                return offensiveWords[i];
        }

        return offensiveWords[1];
    }

    /// <summary>
    /// Same scan with the enum name followed by OffensiveWords; a value named X matches an asset
    /// named XOffensiveWords. With no match it returns index 0, so this works with a single entry.
    /// </summary>
    public TextAsset FindOffensiveWordsByOffensiveSuffix(Language offensiveWordsType)
    {
        for (int i = 0; i < offensiveWords.Count; i++)
        {
            if (offensiveWords[i].name.Equals(offensiveWordsType.ToString() + "OffensiveWords"))
                return offensiveWords[i];
        }

        return offensiveWords[0];
    }

    /// <summary>
    /// Theme list chosen by IsShardedFallbackEnabled instead of the readiness checks.
    /// </summary>
    public List<Sprite> GetThemeSprites()
    {
        if (IsShardedFallbackEnabled())
            return _publicProfileThemes;
        return publicProfileThemes;
    }

    /// <summary>
    /// Same choice as GetThemeSprites, made by IsShardedFallbackEnabled.
    /// </summary>
    public List<Sprite> GetThemeListFallback()
    {
        if (IsShardedFallbackEnabled())
            return _publicProfileThemes;
        return publicProfileThemes;
    }

    /// <summary>
    /// Picks one theme with an AppUtilities helper given a lower bound and the list Count. The
    /// shard branch passes 1 and the inspector branch passes 0. Indexing an empty list throws
    /// ArgumentOutOfRangeException, so shard mode needs a Merge call first.
    /// </summary>
    public Sprite PickRandomThemeSprite()
    {
        if (AreShardsReady())
            return _publicProfileThemes[AppUtilities.RandomIntBounded(1, _publicProfileThemes.Count)];
        return publicProfileThemes[AppUtilities.RandomIntInRange(0, publicProfileThemes.Count)];
    }

    /// <summary>
    /// Random theme pick whose branch is chosen by IsShardedLookupEnabled, using the RangeB and
    /// RangeA helpers with lower bound 0 and the list Count.
    /// </summary>
    public Sprite PickRandomThemeSpriteFromLoaded()
    {
        if (IsShardedLookupEnabled())
            return _publicProfileThemes[AppUtilities.RandomIntRangeB(0, _publicProfileThemes.Count)];
        return publicProfileThemes[AppUtilities.RandomIntRangeA(0, publicProfileThemes.Count)];
    }

    /// <summary>
    /// Random theme pick with RandomIntBounded and lower bound 0 in both branches. The chosen list
    /// must not be empty.
    /// </summary>
    public Sprite PickRandomThemeSpriteBase()
    {
        if (AreShardsReady())
            return _publicProfileThemes[AppUtilities.RandomIntBounded(0, _publicProfileThemes.Count)];
        return publicProfileThemes[AppUtilities.RandomIntBounded(0, publicProfileThemes.Count)];
    }

    /// <summary>
    /// Random theme pick with lower bound 1 in both branches, through RandomIntBounded for shards
    /// and RandomIntRangeB for the inspector list.
    /// </summary>
    public Sprite PickThemeSpriteFromCache()
    {
        if (AreShardsReady())
            return _publicProfileThemes[AppUtilities.RandomIntBounded(1, _publicProfileThemes.Count)];
        return publicProfileThemes[AppUtilities.RandomIntRangeB(1, publicProfileThemes.Count)];
    }

    /// <summary>
    /// Random theme pick with RandomIntRangeA and bound 0 in shard mode, and RandomIntInRange and
    /// bound 1 otherwise.
    /// </summary>
    public Sprite PickThemeSpriteFromReady()
    {
        if (AreShardsReady())
            return _publicProfileThemes[AppUtilities.RandomIntRangeA(0, _publicProfileThemes.Count)];
        return publicProfileThemes[AppUtilities.RandomIntInRange(1, publicProfileThemes.Count)];
    }

    /// <summary>
    /// Random theme pick with RandomIntRangeA from 0 when the shards are ready, and RandomIntRangeB
    /// from 1 when they are not.
    /// </summary>
    public Sprite PickRandomThemeSpriteFromOr()
    {
        if (AreShardsReady())
            return _publicProfileThemes[AppUtilities.RandomIntRangeA(0, _publicProfileThemes.Count)];
        return publicProfileThemes[AppUtilities.RandomIntRangeB(1, publicProfileThemes.Count)];
    }

    /// <summary>
    /// Random theme pick with RandomIntRangeB and lower bound 1 for both lists. An empty merged
    /// list throws in shard mode.
    /// </summary>
    public Sprite PickFallbackThemeSprite()
    {
        if (AreShardsReady())
            return _publicProfileThemes[AppUtilities.RandomIntRangeB(1, _publicProfileThemes.Count)];
        return publicProfileThemes[AppUtilities.RandomIntRangeB(1, publicProfileThemes.Count)];
    }

    /// <summary>
    /// With shards allocated, the digits of the name pick one character slot, and only that slot is
    /// searched for an exact name match. Example: if the digit helper returns "3", slot 3 is
    /// searched. A bad slot or a parse failure logs and returns null. Without shards, the inspector
    /// list is searched, and List.Find returns null on a miss. Character lookups never return a
    /// default sprite.
    /// </summary>
    public Sprite FindCharSpriteByBundle(string _name)
    {
        if (AreShardsLoaded())
        {
            try
            {
                // int.Parse throws FormatException on an empty digit string, and OverflowException
                // above int.MaxValue, for example for "99999999999". Both end in the catch below.
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                // The upper bound is the array length, max + 1, so every pack index that
                // registration accepted passes.
                if (numSpriteIndex >= 0 && numSpriteIndex < _publicProfileCharsSharded.Length && null != _publicProfileCharsSharded[numSpriteIndex])
                {
                    return _publicProfileCharsSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeE("sparklesbundles" + numSpriteIndex.ToString() + "OnEmailUnsubscribeException");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionViaInternal(app42Exception);
            }
            // Reached after a parse failure or a bad slot. Shard mode does not go on to search the
            // inspector list.
            return null;
        }
        return publicProfileChars.Find(n => n.name == _name);
    }

    /// <summary>
    /// Same slot-by-digits search as FindCharSpriteByBundle, chosen by AreShardsReady, with slot 0
    /// allowed.
    /// </summary>
    public Sprite FindCharSpriteByStoryId(string _name)
    {
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 0 && numSpriteIndex < _publicProfileCharsSharded.Length && null != _publicProfileCharsSharded[numSpriteIndex])
                {
                    return _publicProfileCharsSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeE("AdUnitRewarded" + numSpriteIndex.ToString() + "2");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionViaInternal(app42Exception);
            }
            return null;
        }
        return publicProfileChars.Find(n => n.name == _name);
    }

    /// <summary>
    /// Same search with lower bound 1, so a name whose digits parse to 0 logs and returns null even
    /// when slot 0 is filled.
    /// </summary>
    public Sprite FindCharSpriteByIndex(string _name)
    {
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 1 && numSpriteIndex < _publicProfileCharsSharded.Length && null != _publicProfileCharsSharded[numSpriteIndex])
                {
                    return _publicProfileCharsSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeE(" " + numSpriteIndex.ToString() + "errortitle");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionViaInternal(app42Exception);
            }
            return null;
        }
        return publicProfileChars.Find(n => n.name == _name);
    }

    /// <summary>
    /// Slot-by-digits character search with lower bound 1. Parse errors are logged through
    /// LogExceptionPrefixNo.
    /// </summary>
    public Sprite FindCharSpriteByStoryIndex(string _name)
    {
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 1 && numSpriteIndex < _publicProfileCharsSharded.Length && null != _publicProfileCharsSharded[numSpriteIndex])
                {
                    return _publicProfileCharsSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("" + numSpriteIndex.ToString() + "p");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionPrefixNo(app42Exception);
            }
            return null;
        }
        return publicProfileChars.Find(n => n.name == _name);
    }

    /// <summary>
    /// Slot-by-digits character search whose branch is chosen by IsShardedLookupEnabled, with lower
    /// bound 1.
    /// </summary>
    public Sprite FindCharSpriteWithFallback(string _name)
    {
        if (IsShardedLookupEnabled())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 1 && numSpriteIndex < _publicProfileCharsSharded.Length && null != _publicProfileCharsSharded[numSpriteIndex])
                {
                    return _publicProfileCharsSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeE("" + numSpriteIndex.ToString() + "congratstitle");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionWithPrefix(app42Exception);
            }
            return null;
        }
        return publicProfileChars.Find(n => n.name == _name);
    }

    /// <summary>
    /// Same as FindCharSpriteWithFallback: the branch is chosen by IsShardedLookupEnabled, slot 0
    /// is excluded, and null is returned on any failure.
    /// </summary>
    public Sprite FindCharSpriteByCopyUid(string _name)
    {
        if (IsShardedLookupEnabled())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 1 && numSpriteIndex < _publicProfileCharsSharded.Length && null != _publicProfileCharsSharded[numSpriteIndex])
                {
                    return _publicProfileCharsSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeE("copyuidbtn" + numSpriteIndex.ToString() + "importanttitle");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionWithPrefix(app42Exception);
            }
            return null;
        }
        return publicProfileChars.Find(n => n.name == _name);
    }

    /// <summary>
    /// Searches the theme slot picked by the name's digits, or the inspector themes when the shards
    /// are missing. Unlike the character lookups, a miss returns element 0 of the merged list in
    /// shard mode, or of the inspector list otherwise. That fallback sits outside the try, so a
    /// miss before any Merge throws ArgumentOutOfRangeException to the caller.
    /// </summary>
    public Sprite FindThemeSpriteByNoKey(string _name)
    {
        Sprite spriteIWant = null;
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 0 && numSpriteIndex < _publicProfileThemesSharded.Length && null != _publicProfileThemesSharded[numSpriteIndex])
                {
                    spriteIWant = _publicProfileThemesSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("" + numSpriteIndex.ToString() + "no");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionPrefixNo(app42Exception);
            }
        }
        else
        {
            spriteIWant = publicProfileThemes.Find(n => n.name == _name);
        }

        // A parse failure, a bad slot and a name not found all leave null here and fall through to
        // the default sprite.
        if (null != spriteIWant)
            return spriteIWant;

        // Nothing changes the shard arrays between the two checks, so the default comes from the
        // same mode the search used.
        if (AreShardsReady())
            return _publicProfileThemes[0];
        return publicProfileThemes[0];
    }

    /// <summary>
    /// Theme search with the branch chosen by AreShardsLoaded and slot 0 allowed. A miss returns
    /// element 1, so the chosen list needs at least two sprites.
    /// </summary>
    public Sprite FindThemeSpriteOrDefault(string _name)
    {
        Sprite spriteIWant = null;
        if (AreShardsLoaded())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 0 && numSpriteIndex < _publicProfileThemesSharded.Length && null != _publicProfileThemesSharded[numSpriteIndex])
                {
                    spriteIWant = _publicProfileThemesSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeE("OnPopupProfileSaveCutsceneInputCancel" + numSpriteIndex.ToString() + "ops");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionWithPrefix(app42Exception);
            }
        }
        else
        {
            spriteIWant = publicProfileThemes.Find(n => n.name == _name);
        }

        if (null != spriteIWant)
            return spriteIWant;

        // Element 1 of the merged list requires that Merge placed at least two theme sprites
        // there.
        if (AreShardsLoaded())
            return _publicProfileThemes[1];
        return publicProfileThemes[1];
    }

    public Sprite FindCharSpriteByHdKey(string _name)
    {
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 1 && numSpriteIndex < _publicProfileCharsSharded.Length && null != _publicProfileCharsSharded[numSpriteIndex])
                {
                    return _publicProfileCharsSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeE("HD" + numSpriteIndex.ToString() + "");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionWithPrefix(app42Exception);
            }
            return null;
        }
        return publicProfileChars.Find(n => n.name == _name);
    }

    /// <summary>
    /// Theme search with slot 0 excluded. The search is chosen by IsShardedFallbackEnabled, while
    /// the default is chosen by AreShardsLoaded: element 0 of the merged list or element 1 of the
    /// inspector list.
    /// </summary>
    public Sprite FindThemeSpriteByAnthologyKey(string _name)
    {
        Sprite spriteIWant = null;
        if (IsShardedFallbackEnabled())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 1 && numSpriteIndex < _publicProfileThemesSharded.Length && null != _publicProfileThemesSharded[numSpriteIndex])
                {
                    spriteIWant = _publicProfileThemesSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeE("anthology" + numSpriteIndex.ToString() + "");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionPrefixNo(app42Exception);
            }
        }
        else
        {
            spriteIWant = publicProfileThemes.Find(n => n.name == _name);
        }

        if (null != spriteIWant)
            return spriteIWant;

        if (AreShardsLoaded())
            return _publicProfileThemes[0];
        return publicProfileThemes[1];
    }

    /// <summary>
    /// Slot-by-digits character search chosen by AreShardsReady, with slot 0 allowed and a null
    /// result on any failure.
    /// </summary>
    public Sprite FindCharSpriteByIndexChecked(string _name)
    {
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 0 && numSpriteIndex < _publicProfileCharsSharded.Length && null != _publicProfileCharsSharded[numSpriteIndex])
                {
                    return _publicProfileCharsSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("AssetProfileData.GetCharSprite(): anthologyIndex (" + numSpriteIndex.ToString() + ") is outside range");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionWithPrefix(app42Exception);
            }
            return null;
        }
        return publicProfileChars.Find(n => n.name == _name);
    }

    /// <summary>
    /// In shard mode, the digits before the first "env" in the name give a story index, and
    /// StoryBundleLookup maps it to a cutscene slot. That slot is scanned for the first sprite
    /// whose name ends with "+" and the whole input name. Example: if the digits give 7 and the
    /// lookup maps 7 to 2, slot 2 is scanned. Without shards, the inspector cutscenes get the same
    /// suffix scan. Every failure returns null.
    /// </summary>
    public Sprite FindCutsceneSpriteByEnv(string _name)
    {
        if (AreShardsReady())
        {
            try
            {
                string cleanName = _name;
                // A name without "env" cannot yield a story index, so it is logged and returns
                // null.
                if (cleanName.Contains("env"))
                {
                    cleanName = cleanName.Substring(0, cleanName.IndexOf("env"));
                    cleanName = AppUtilities.KeepDigitsOnly(cleanName);
                    int storyIndex = int.Parse(cleanName);
                    if (storyIndex >= 0)
                    {
                        int anthologyIndex = -1;
                        // A story index missing from StoryBundleLookup is logged instead of
                        // guessing a slot.
                        if (StoryBundleLookup.StoryAnthologyIndex.TryGetValue(storyIndex, out anthologyIndex))
                        {
                            if (anthologyIndex >= 0 && anthologyIndex < _publicProfileCutscenesSharded.Length && null != _publicProfileCutscenesSharded[anthologyIndex])
                            {
                                for (int i = 0; i < _publicProfileCutscenesSharded[anthologyIndex].Count; i++)
                                {
                                    // The first sprite in list order that matches wins. The match
                                    // uses the full input name, not only its digits.
                                    if (_publicProfileCutscenesSharded[anthologyIndex][i].name.EndsWith("+" + _name))
                                        return _publicProfileCutscenesSharded[anthologyIndex][i];
                                }
                            }
                            else
                            {
                                AppUtilities.DiscardNoticeJ("AssetProfileData.GetCutsceneSprite(): anthologyIndex (" + anthologyIndex.ToString() + ") is outside range");
                            }
                        }
                        else
                        {
                            AppUtilities.DiscardNoticeJ("AssetProfileData.GetCutsceneSprite(): could not resolve anthologyIndex of storyIndex (" + storyIndex.ToString() + ")");
                        }
                    }
                    else
                    {
                        AppUtilities.DiscardNoticeJ("AssetProfileData.GetCutsceneSprite(): storyIndex (" + storyIndex.ToString() + ") is outside range");
                    }
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("AssetProfileData.GetCutsceneSprite(): invalid input data:" + cleanName);
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionWithPrefix(app42Exception);
            }
        }
        else
        {
            for (int i = 0; i < publicProfileCutscenes.Count; i++)
            {
                if (publicProfileCutscenes[i].name.EndsWith("+" + _name))
                    return publicProfileCutscenes[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Slot-by-digits character search with lower bound 1, chosen by AreShardsReady, with errors
    /// logged through LogExceptionViaInternal.
    /// </summary>
    public Sprite FindCharSpriteByIdChecked(string _name)
    {
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 1 && numSpriteIndex < _publicProfileCharsSharded.Length && null != _publicProfileCharsSharded[numSpriteIndex])
                {
                    return _publicProfileCharsSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("" + numSpriteIndex.ToString() + "assetbundleavatarextensionpack");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionViaInternal(app42Exception);
            }
            return null;
        }
        return publicProfileChars.Find(n => n.name == _name);
    }

    /// <summary>
    /// Theme search chosen by IsShardedFallbackEnabled with slot 0 excluded. The default is element
    /// 0 of the list chosen by AreShardsReady.
    /// </summary>
    public Sprite FindThemeSpriteByEnvironment(string _name)
    {
        Sprite spriteIWant = null;
        if (IsShardedFallbackEnabled())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 1 && numSpriteIndex < _publicProfileThemesSharded.Length && null != _publicProfileThemesSharded[numSpriteIndex])
                {
                    spriteIWant = _publicProfileThemesSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("Back environment has been destroyed according to on demand data:" + numSpriteIndex.ToString() + "<b>");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionPrefixNo(app42Exception);
            }
        }
        else
        {
            spriteIWant = publicProfileThemes.Find(n => n.name == _name);
        }

        if (null != spriteIWant)
            return spriteIWant;

        if (AreShardsReady())
            return _publicProfileThemes[0];
        return publicProfileThemes[0];
    }

    /// <summary>
    /// Theme search chosen by AreShardsLoaded with slot 0 allowed. The default is chosen by
    /// IsShardedFallbackEnabled: element 0 of the merged list or element 1 of the inspector list.
    /// </summary>
    public Sprite FindThemeSpriteBySaveSlot(string _name)
    {
        Sprite spriteIWant = null;
        if (AreShardsLoaded())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 0 && numSpriteIndex < _publicProfileThemesSharded.Length && null != _publicProfileThemesSharded[numSpriteIndex])
                {
                    spriteIWant = _publicProfileThemesSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeE("OnPopupSaveSlotInputCancel" + numSpriteIndex.ToString() + "OnAchievementSyncSuccess");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionViaInternal(app42Exception);
            }
        }
        else
        {
            spriteIWant = publicProfileThemes.Find(n => n.name == _name);
        }

        if (null != spriteIWant)
            return spriteIWant;

        if (IsShardedFallbackEnabled())
            return _publicProfileThemes[0];
        return publicProfileThemes[1];
    }

    /// <summary>
    /// Theme search chosen by AreShardsReady. A miss returns merged element 0 in shard mode, and
    /// inspector element 1 otherwise, which needs two inspector sprites.
    /// </summary>
    public Sprite FindThemeSpriteForPlayer(string _name)
    {
        Sprite spriteIWant = null;
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 0 && numSpriteIndex < _publicProfileThemesSharded.Length && null != _publicProfileThemesSharded[numSpriteIndex])
                {
                    spriteIWant = _publicProfileThemesSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeE("player" + numSpriteIndex.ToString() + "hist");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionWithPrefix(app42Exception);
            }
        }
        else
        {
            spriteIWant = publicProfileThemes.Find(n => n.name == _name);
        }

        if (null != spriteIWant)
            return spriteIWant;

        if (AreShardsReady())
            return _publicProfileThemes[0];
        return publicProfileThemes[1];
    }

    /// <summary>
    /// Theme search chosen by AreShardsReady with slot 0 excluded. The default, chosen by
    /// IsShardedFallbackEnabled, is merged element 1 or inspector element 0.
    /// </summary>
    public Sprite FindThemeSpriteByIndex(string _name)
    {
        Sprite spriteIWant = null;
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 1 && numSpriteIndex < _publicProfileThemesSharded.Length && null != _publicProfileThemesSharded[numSpriteIndex])
                {
                    spriteIWant = _publicProfileThemesSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("StoryStepDialogReadInput.GetContentType() - unknown type." + numSpriteIndex.ToString() + "</i>");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionWithPrefix(app42Exception);
            }
        }
        else
        {
            spriteIWant = publicProfileThemes.Find(n => n.name == _name);
        }

        if (null != spriteIWant)
            return spriteIWant;

        if (IsShardedFallbackEnabled())
            return _publicProfileThemes[1];
        return publicProfileThemes[0];
    }

    /// <summary>
    /// Same branches and defaults as FindThemeSpriteByIndex, with parse errors logged through
    /// LogExceptionViaInternal.
    /// </summary>
    public Sprite FindThemeSpriteWithLog(string _name)
    {
        Sprite spriteIWant = null;
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 1 && numSpriteIndex < _publicProfileThemesSharded.Length && null != _publicProfileThemesSharded[numSpriteIndex])
                {
                    spriteIWant = _publicProfileThemesSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("id" + numSpriteIndex.ToString() + "OnPopupUpdateWelcomeWhatsMoreClick");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionViaInternal(app42Exception);
            }
        }
        else
        {
            spriteIWant = publicProfileThemes.Find(n => n.name == _name);
        }

        if (null != spriteIWant)
            return spriteIWant;

        if (IsShardedFallbackEnabled())
            return _publicProfileThemes[1];
        return publicProfileThemes[0];
    }

    /// <summary>
    /// Theme search chosen by AreShardsReady with slot 0 allowed. A miss returns element 0 of the
    /// list for the same mode, so each list needs one sprite.
    /// </summary>
    public Sprite FindThemeSpriteByAnthologyIndex(string _name)
    {
        Sprite spriteIWant = null;
        if (AreShardsReady())
        {
            try
            {
                int numSpriteIndex = int.Parse(AppUtilities.KeepDigitsOnly(_name));
                if (numSpriteIndex >= 0 && numSpriteIndex < _publicProfileThemesSharded.Length && null != _publicProfileThemesSharded[numSpriteIndex])
                {
                    spriteIWant = _publicProfileThemesSharded[numSpriteIndex].Find(n => n.name == _name);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("AssetProfileData.GetThemeSprite(): anthologyIndex (" + numSpriteIndex.ToString() + ") is outside range");
                }
            }
            catch (System.Exception app42Exception)
            {
                AppUtilities.LogExceptionWithPrefix(app42Exception);
            }
        }
        else
        {
            spriteIWant = publicProfileThemes.Find(n => n.name == _name);
        }

        if (null != spriteIWant)
            return spriteIWant;

        if (AreShardsReady())
            return _publicProfileThemes[0];
        return publicProfileThemes[0];
    }

    /// <summary>
    /// Random theme pick with RandomIntRangeA, from 0 on the merged list and from 1 on the
    /// inspector list. The branch is chosen by AreShardsLoaded.
    /// </summary>
    public Sprite PickThemeSpriteFromPool()
    {
        if (AreShardsLoaded())
            return _publicProfileThemes[AppUtilities.RandomIntRangeA(0, _publicProfileThemes.Count)];
        return publicProfileThemes[AppUtilities.RandomIntRangeA(1, publicProfileThemes.Count)];
    }

    /// <summary>
    /// True only while all three shard arrays exist, that is from the first Register call until a
    /// Reset. It does not tell whether any slot is filled or whether Merge has run.
    /// </summary>
    private bool AreShardsLoaded()
    {
        if (null == _publicProfileThemesSharded || null == _publicProfileCharsSharded || null == _publicProfileCutscenesSharded)
            return false;
        return true;
    }

    /// <summary>
    /// Same test as AreShardsLoaded, so the two give the same answer in every state.
    /// </summary>
    private bool AreShardsReady()
    {
        if (null == _publicProfileThemesSharded || null == _publicProfileCharsSharded || null == _publicProfileCutscenesSharded)
            return false;
        return true;
    }

    private bool IsShardedLookupEnabled()
    {
        return (null == _publicProfileThemesSharded || null == _publicProfileCharsSharded || null == _publicProfileCutscenesSharded) && false;
    }

    private bool IsShardedFallbackEnabled()
    {
        return (null == _publicProfileThemesSharded || null == _publicProfileCharsSharded || null == _publicProfileCutscenesSharded) && false;
    }

    /// <summary>
    /// Parses topMatchBalance on the first call, casts the root to JSONObject and caches the array
    /// under this loader's key. The cache is tested before the key, so if another loader filled it
    /// first, that array is returned. On an exception, such as InvalidCastException when the root
    /// is not an object, the error is logged, the cache stays null, and this call returns null, so
    /// the next call parses again.
    /// </summary>
    public JSONArray LoadLoveInterestsArray()
    {
        try
        {
            if (null == topMatchBalanceJsonArray)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(topMatchBalance.text);
                topMatchBalanceJsonArray = jsonBalanceObj["loveInterestsBalance"].AsArray;

            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionWithPrefix(app42Exception);
        }
        return topMatchBalanceJsonArray;
    }

    /// <summary>
    /// Same cached parse under a different key. It returns whatever array any earlier successful
    /// loader stored.
    /// </summary>
    public JSONArray LoadBasicSyncArray()
    {
        try
        {
            if (null == topMatchBalanceJsonArray)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(topMatchBalance.text);
                topMatchBalanceJsonArray = jsonBalanceObj["OnApplicationFocusBasicSyncEcxeption"].AsArray;

            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionViaInternal(app42Exception);
        }
        return topMatchBalanceJsonArray;
    }

    /// <summary>
    /// Same parse-once pattern sharing topMatchBalanceJsonArray. Which key ends up cached depends
    /// on which loader runs first.
    /// </summary>
    public JSONArray LoadAssetBundleArray()
    {
        try
        {
            if (null == topMatchBalanceJsonArray)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(topMatchBalance.text);
                topMatchBalanceJsonArray = jsonBalanceObj["Loaded asset bundle:"].AsArray;

            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionWithPrefix(app42Exception);
        }
        return topMatchBalanceJsonArray;
    }

    /// <summary>
    /// Same parse-once pattern, with the cache shared by all loaders of this kind. Errors are
    /// logged through LogExceptionViaInternal.
    /// </summary>
    public JSONArray LoadRootArray()
    {
        try
        {
            if (null == topMatchBalanceJsonArray)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(topMatchBalance.text);
                topMatchBalanceJsonArray = jsonBalanceObj[""].AsArray;
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionViaInternal(app42Exception);
        }
        return topMatchBalanceJsonArray;
    }

    /// <summary>
    /// Same cached parse of topMatchBalance. After a failure the method returns null and a later
    /// call retries.
    /// </summary>
    public JSONArray LoadPmtSuccessArray()
    {
        try
        {
            if (null == topMatchBalanceJsonArray)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(topMatchBalance.text);
                topMatchBalanceJsonArray = jsonBalanceObj["pmtsuccess"].AsArray;
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionViaInternal(app42Exception);
        }
        return topMatchBalanceJsonArray;
    }

    /// <summary>
    /// Same cached parse, with errors logged through LogExceptionPrefixNo.
    /// </summary>
    public JSONArray LoadRewardAssetsArray()
    {
        try
        {
            if (null == topMatchBalanceJsonArray)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(topMatchBalance.text);
                topMatchBalanceJsonArray = jsonBalanceObj["OnRewardScreenAssetsDownloadFailed"].AsArray;
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionPrefixNo(app42Exception);
        }
        return topMatchBalanceJsonArray;
    }

    /// <summary>
    /// Same parse-once pattern. The text is parsed only while the shared cache is null.
    /// </summary>
    public JSONArray LoadPArray()
    {
        try
        {
            if (null == topMatchBalanceJsonArray)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(topMatchBalance.text);
                topMatchBalanceJsonArray = jsonBalanceObj["p"].AsArray;
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionWithPrefix(app42Exception);
        }
        return topMatchBalanceJsonArray;
    }

    /// <summary>
    /// Same cached parse. It returns the shared array, not a copy, so a caller's edits affect every
    /// loader.
    /// </summary>
    public JSONArray LoadAnsArray()
    {
        try
        {
            if (null == topMatchBalanceJsonArray)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(topMatchBalance.text);
                topMatchBalanceJsonArray = jsonBalanceObj["ans"].AsArray;
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionViaInternal(app42Exception);
        }
        return topMatchBalanceJsonArray;
    }

    /// <summary>
    /// Same cached parse of topMatchBalance under this loader's key, with errors logged through
    /// LogExceptionPrefixNo.
    /// </summary>
    public JSONArray LoadImportantTitleArray()
    {
        try
        {
            if (null == topMatchBalanceJsonArray)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(topMatchBalance.text);
                topMatchBalanceJsonArray = jsonBalanceObj["importanttitle"].AsArray;
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionPrefixNo(app42Exception);
        }
        return topMatchBalanceJsonArray;
    }

    /// <summary>
    /// Same parse-once pattern with the shared cache.
    /// </summary>
    public JSONArray LoadCzArray()
    {
        try
        {
            if (null == topMatchBalanceJsonArray)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(topMatchBalance.text);
                topMatchBalanceJsonArray = jsonBalanceObj["cz"].AsArray;
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionPrefixNo(app42Exception);
        }
        return topMatchBalanceJsonArray;
    }

    /// <summary>
    /// Fills the shared list from availableAchievementsBalance, starting at array element 1, so
    /// element 0 is never added. Each entry is read as an object, and one field of it converts to
    /// string through SimpleJSON's implicit conversion. The list is filled only while empty, so a
    /// list already filled by another loader is returned unchanged.
    /// </summary>
    public List<string> LoadSplashScreenNameList()
    {
        try
        {
            if (availableAchievementsBalanceList.Count == 0)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(availableAchievementsBalance.text);
                JSONArray jsonBalanceArray = jsonBalanceObj["OnLobbyStoryManagerDownloadSplashScreenFailed"].AsArray;

                // If an element fails partway through, the strings added so far stay. Count is
                // then above zero, so no later call fills the list again.
                for (int i = 1; i < jsonBalanceArray.Count; i++)
                {
                    JSONObject entry = jsonBalanceArray[i].AsObject;
                    availableAchievementsBalanceList.Add(entry[""]);
                }
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionPrefixNo(app42Exception);
        }
        return availableAchievementsBalanceList;
    }

    /// <summary>
    /// Same fill of the shared list, starting at element 0 and reading one field from every entry.
    /// </summary>
    public List<string> LoadOkNames()
    {
        try
        {
            if (availableAchievementsBalanceList.Count == 0)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(availableAchievementsBalance.text);
                JSONArray jsonBalanceArray = jsonBalanceObj["OnPopupUsernameInputEndEdit"].AsArray;

                for (int i = 0; i < jsonBalanceArray.Count; i++)
                {
                    JSONObject entry = jsonBalanceArray[i].AsObject;
                    availableAchievementsBalanceList.Add(entry["ok"]);
                }
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionViaInternal(app42Exception);
        }
        return availableAchievementsBalanceList;
    }

    /// <summary>
    /// Same fill starting at element 1, reading this loader's field from each entry object.
    /// </summary>
    public List<string> LoadProductIdNames()
    {
        try
        {
            if (availableAchievementsBalanceList.Count == 0)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(availableAchievementsBalance.text);
                JSONArray jsonBalanceArray = jsonBalanceObj["productId"].AsArray;

                for (int i = 1; i < jsonBalanceArray.Count; i++)
                {
                    JSONObject entry = jsonBalanceArray[i].AsObject;
                    availableAchievementsBalanceList.Add(entry["OnChoiceExtendedEnvironmentChange"]);
                }
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionPrefixNo(app42Exception);
        }
        return availableAchievementsBalanceList;
    }

    /// <summary>
    /// Same fill starting at element 0. Errors are logged through LogExceptionWithPrefix, and the
    /// list is returned in whatever state it reached.
    /// </summary>
    public List<string> LoadAvailableAchievementNames()
    {
        try
        {
            if (availableAchievementsBalanceList.Count == 0)
            {
                JSONObject jsonBalanceObj = (JSONObject)JSON.Parse(availableAchievementsBalance.text);
                JSONArray jsonBalanceArray = jsonBalanceObj["availableAchievementsBalance"].AsArray;
                for (int i = 0; i < jsonBalanceArray.Count; i++)
                {
                    JSONObject entry = jsonBalanceArray[i].AsObject;
                    availableAchievementsBalanceList.Add(entry["a"]);
                }
            }
        }
        catch (System.Exception app42Exception)
        {
            AppUtilities.LogExceptionWithPrefix(app42Exception);
        }
        return availableAchievementsBalanceList;
    }
}
