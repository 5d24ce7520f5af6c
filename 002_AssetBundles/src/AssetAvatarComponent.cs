/*
 * A ScriptableObject asset that describes one avatar piece. Its serialized fields hold the part
 * type, clothes flags, visibility, sprites, emotion descriptions, offsets, parent ids, dependency
 * descriptors, render-suppression flags and animation frames. At runtime it also holds a private
 * pack header reference: every SetPackHeader method overwrites it and every GetPackHeaderRef
 * method returns it, so the last set wins whichever numbered variant is used. The GetFilterValue
 * methods all return avatarFilter, and the FindDependencyByComponentId methods all run the same
 * linear search over dependantComponents. A static parser turns a string into an EmotionType,
 * falling back to neutral.
 */
using UnityEngine;

using System.Collections.Generic;
using DG.Tweening;


/// <summary>
/// Adds an editor menu entry that creates a new asset with the default file name
/// assetAvatarComponentX, placed at order 1 in that menu.
/// </summary>
[CreateAssetMenu(fileName = "assetAvatarComponentX", menuName = "ROMANCE/Create assetAvatarComponentX", order = 1)]
public class AssetAvatarComponent : ScriptableObject
{
    /// <summary>
    /// Private and without SerializeField, so Unity does not save it with the asset: it stays null
    /// after load until a SetPackHeader method runs, and it lives only in memory.
    /// </summary>
    private AssetAvatarPackHeader avatarPackHeader;

    /// <summary>
    /// Defaults to -1; no method in this class reads it.
    /// </summary>
    public int anthologyFilter = -1;

    /// <summary>
    /// Defaults to -1 and is returned unchanged by every GetFilterValue method, so those methods
    /// report -1 unless the inspector or other code assigns a value.
    /// </summary>
    public int avatarFilter = -1;
    public AvatarPart type;

    public ClothesFlags flag;


    public AvatarVisibility exposition;


    public List<string> mappings;


    public string id;

    public string alias;

    public Sprite sprite;
    /// <summary>
    /// ETC1 compressed textures carry no alpha channel, and this sprite sits beside sprite. Two
    /// flags name the SD and HD defaults, and the original width and height are stored as plain
    /// ints; no code here reads any of them.
    /// </summary>
    public Sprite spriteEtc1Alpha;
    public bool spriteEtc1AlphaApplyToDefSD;
    public bool spriteEtc1AlphaApplyToDefHD;
    public int spriteEtc1AlphaOriginalWidth;
    public int spriteEtc1AlphaOriginalHeight;

    //custom description for particular avatar emotion
    public List<AssetAvatarComponentEmotionDesc> emotions;
    public bool neutralEmotionIsDifferentFromBody;
    /// <summary>
    /// Defaults to unchanged, so an asset created from the menu keeps that position unless edited.
    /// </summary>
    public OverlayHierarchyPosition hierarchyPosition = OverlayHierarchyPosition.unchanged;


    public int offsetX;


    public int offsetY;


    public List<string> parents;


    /// <summary>
    /// Searched by the FindDependencyByComponentId methods, which match on dstComponentId. The list
    /// must be non-null before those calls, because they read Count without a null check.
    /// </summary>
    public List<AvatarComponentDependencyDesc> dependantComponents;


    public int additionalHierarchiPositionIncrement;
    public bool doNotRenderTrinket;
    public bool doNotRenderClothes;
    public bool doNotRenderOverlay;
    public bool doNotRenderHair;
    public bool doNotRenderBody;


    public bool doNotRenderFace;


    /// <summary>
    /// Holds other assets of this same type, so a component can nest further components as its
    /// frames.
    /// </summary>
    public List<AssetAvatarComponent> frames;


    public bool useAvatarComponentSpriteAsFirstFrame;


    /// <summary>
    /// Defaults to 0.05; nothing in this class reads it, so the unit comes from whatever code
    /// drives the frames.
    /// </summary>
    public float frameChangeInterval = 0.05f;
    public int offsetWhenCenteredX;
    public int offsetWhenCenteredY;
    public bool showOverlayOutsideStory;
    public bool sharedEmotionsBetweenSameBodyVariations;


    /// <summary>
    /// Returns avatarFilter as stored, with no mapping: an untouched asset yields -1.
    /// </summary>
    public int GetFilterValue01()
    {
        return this.avatarFilter;
    }


    /// <summary>
    /// Returns null until some SetPackHeader method has assigned a header in this session.
    /// </summary>
    public AssetAvatarPackHeader GetPackHeaderRef01()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef02()
    {
        return this.avatarPackHeader;
    }


    /// <summary>
    /// Overwrites any earlier header; passing null clears it, and later getters then return null.
    /// </summary>
    public void SetPackHeader01(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef03()
    {
        return this.avatarPackHeader;
    }


    /// <summary>
    /// Same result as GetFilterValue01, since both read the one avatarFilter field.
    /// </summary>
    public int GetFilterValue02()
    {
        return this.avatarFilter;
    }


    /// <summary>
    /// Replaces whatever SetPackHeader01 or any other setter stored, because all setters share
    /// avatarPackHeader.
    /// </summary>
    public void SetPackHeader02(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public void SetPackHeader03(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef04()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef05()
    {
        return this.avatarPackHeader;
    }


    public void SetPackHeader04(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public int GetFilterValue03()
    {
        return this.avatarFilter;
    }


    public void SetPackHeader05(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    /// <summary>
    /// Walks the list in order and returns the first entry whose dstComponentId equals componentId,
    /// or null if none does. Equals is called on the stored id, so a null dstComponentId in an
    /// earlier entry throws, while a null argument simply matches nothing. With ids "a","b","a", a
    /// search for "a" returns the entry at index 0. The comparison is ordinal and case-sensitive.
    /// </summary>
    public AvatarComponentDependencyDesc FindDependencyByComponentId03(string componentId)
    {
        for (int i = 0; i < this.dependantComponents.Count; i++)
        {
            if (this.dependantComponents[i].dstComponentId.Equals(componentId))
            {
                return this.dependantComponents[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Reads the same field as the other numbered getters, so it is null until a setter runs.
    /// </summary>
    public AssetAvatarPackHeader GetPackHeaderRef06()
    {
        return this.avatarPackHeader;
    }


    public void SetPackHeader06(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef07()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef08()
    {
        return this.avatarPackHeader;
    }


    public void SetPackHeader07(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public void SetPackHeader08(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public void SetPackHeader09(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public void SetPackHeader10(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    /// <summary>
    /// Returns the shared avatarFilter value, -1 by default.
    /// </summary>
    public int GetFilterValue04()
    {
        return this.avatarFilter;
    }


    public int GetFilterValue05()
    {
        return this.avatarFilter;
    }


    public AssetAvatarPackHeader GetPackHeaderRef09()
    {
        return this.avatarPackHeader;
    }


    public void SetPackHeader11(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public void SetPackHeader12(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    /// <summary>
    /// Same first-match search as FindDependencyByComponentId03, with the same null and ordering
    /// behaviour.
    /// </summary>
    public AvatarComponentDependencyDesc FindDependencyByComponentId08(string componentId)
    {
        for (int i = 0; i < this.dependantComponents.Count; i++)
        {
            if (this.dependantComponents[i].dstComponentId.Equals(componentId))
            {
                return this.dependantComponents[i];
            }
        }
        return null;
    }


    public void SetPackHeader13(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    /// <summary>
    /// Same search again: it returns null on no match and throws if dependantComponents is null.
    /// </summary>
    public AvatarComponentDependencyDesc FindDependencyByComponentId11(string componentId)
    {
        for (int i = 0; i < this.dependantComponents.Count; i++)
        {
            if (this.dependantComponents[i].dstComponentId.Equals(componentId))
            {
                return this.dependantComponents[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Returns avatarFilter unchanged.
    /// </summary>
    public int GetFilterValue06()
    {
        return this.avatarFilter;
    }


    public AssetAvatarPackHeader GetPackHeaderRef10()
    {
        return this.avatarPackHeader;
    }


    public void SetPackHeader14(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public int GetFilterValue07()
    {
        return this.avatarFilter;
    }


    public AssetAvatarPackHeader GetPackHeaderRef11()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef12()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef13()
    {
        return this.avatarPackHeader;
    }


    public void SetPackHeader15(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    /// <summary>
    /// Returns avatarFilter unchanged; the method's number has no effect on the result.
    /// </summary>
    public int GetFilterValue08()
    {
        return this.avatarFilter;
    }


    /// <summary>
    /// Checks the integers 0 to 25 in turn, casts each to EmotionType and compares the given string
    /// with the enum's ToString name, exactly and case-sensitively. So "neutral" matches, but
    /// "Neutral" misses all 26 names and ends up at the fallback below. Enum values at 26 or above
    /// are never reached. A null value throws on value.Equals before any notice is raised.
    /// </summary>
    public static EmotionType ParseEnumValue13(string value)
    {
        for (int i = 0; i < 26; i++)
        {
            if (value.Equals(((EmotionType)i).ToString()))
            {
                return (EmotionType)i;
            }
        }
        // A miss is reported through AppUtilities, then the method returns neutral, so callers
        // never get an exception for unknown names.
        AppUtilities.DiscardNoticeJ("AssetAvatarComponent.StringToAssetFaceEmotionType() - unknown value");
        return EmotionType.neutral;
    }


    public void SetPackHeader16(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef14()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef15()
    {
        return this.avatarPackHeader;
    }


    public int GetFilterValue09()
    {
        return this.avatarFilter;
    }


    public void SetPackHeader17(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef16()
    {
        return this.avatarPackHeader;
    }



    /// <summary>
    /// Returns the shared avatarFilter, -1 unless assigned.
    /// </summary>
    public int GetFilterValue10()
    {
        return this.avatarFilter;
    }


    public AssetAvatarPackHeader GetPackHeaderRef17()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef18()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef19()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef20()
    {
        return this.avatarPackHeader;
    }


    public int GetFilterValue11()
    {
        return this.avatarFilter;
    }


    public void SetPackHeader18(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public int GetFilterValue12()
    {
        return this.avatarFilter;
    }


    public AssetAvatarPackHeader GetPackHeaderRef21()
    {
        return this.avatarPackHeader;
    }


    public int GetFilterValue13()
    {
        return this.avatarFilter;
    }


    public void SetPackHeader19(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public void SetPackHeader20(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    /// <summary>
    /// Returns avatarFilter unchanged.
    /// </summary>
    public int GetFilterValue15()
    {
        return this.avatarFilter;
    }


    public void SetPackHeader21(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public int GetFilterValue16()
    {
        return this.avatarFilter;
    }


    public AssetAvatarPackHeader GetPackHeaderRef22()
    {
        return this.avatarPackHeader;
    }


    public void SetPackHeader22(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef23()
    {
        return this.avatarPackHeader;
    }


    public int GetFilterValue17()
    {
        return this.avatarFilter;
    }


    public void SetPackHeader23(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    /// <summary>
    /// Same linear first-match lookup over dependantComponents, returning null when nothing
    /// matches.
    /// </summary>
    public AvatarComponentDependencyDesc FindDependencyByComponentId16(string componentId)
    {
        for (int i = 0; i < this.dependantComponents.Count; i++)
        {
            if (this.dependantComponents[i].dstComponentId.Equals(componentId))
            {
                return this.dependantComponents[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Null until a setter has run, since the header field is never serialized.
    /// </summary>
    public AssetAvatarPackHeader GetPackHeaderRef24()
    {
        return this.avatarPackHeader;
    }


    public void SetPackHeader24(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public void SetPackHeader25(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    /// <summary>
    /// Returns avatarFilter unchanged.
    /// </summary>
    public int GetFilterValue18()
    {
        return this.avatarFilter;
    }


    public AssetAvatarPackHeader GetPackHeaderRef25()
    {
        return this.avatarPackHeader;
    }


    public void SetPackHeader26(AssetAvatarPackHeader packHeader)
    {
        this.avatarPackHeader = packHeader;
    }


    public int GetFilterValue19()
    {
        return this.avatarFilter;
    }


    public AssetAvatarPackHeader GetPackHeaderRef26()
    {
        return this.avatarPackHeader;
    }


    /// <summary>
    /// Same lookup as the other FindDependencyByComponentId methods: first match in list order,
    /// otherwise null.
    /// </summary>
    public AvatarComponentDependencyDesc FindDependencyByComponentId17(string componentId)
    {
        for (int i = 0; i < this.dependantComponents.Count; i++)
        {
            if (this.dependantComponents[i].dstComponentId.Equals(componentId))
            {
                return this.dependantComponents[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Returns the shared header reference, the value from the most recent SetPackHeader call.
    /// </summary>
    public AssetAvatarPackHeader GetPackHeaderRef27()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef28()
    {
        return this.avatarPackHeader;
    }


    public AssetAvatarPackHeader GetPackHeaderRef29()
    {
        // Like every GetPackHeaderRef method, it returns whatever the last setter stored, or null
        // if none ran.
        return this.avatarPackHeader;
    }
}
