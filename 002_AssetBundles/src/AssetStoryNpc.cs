/*
 * Holds one story character's display data as a Unity asset: identifiers and mapping strings, the
 * body sprite and an optional separate alpha sprite with their offsets and flags, emotion
 * descriptions, face, overlay and dialog offsets, and offsets used when the character is centered.
 * Apart from NormalizeStoryFields13, which trims the three identifier strings, the methods all
 * read or write one private int, onDemandResourcesCheckpointIndex. Every GetCheckpointIndexNN
 * returns it and every SetCheckpointIndexNN overwrites it. The numeric suffixes therefore do not
 * pick separate slots: a value stored through any setter is what every getter returns.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds an entry under ROMANCE in the Unity editor's Create menu so new instances of this asset can
/// be made there; fileName is the default name given to the new asset file.
/// </summary>
[CreateAssetMenu(fileName = "assetStoryXCharY", menuName = "ROMANCE/Create assetStoryXCharY", order = 1)]
public class AssetStoryNpc : ScriptableObject
{
	public string id;

	public string idAka;

	public List<string> mappings;

	public string property;

	public Sprite bodySprite;

	public int bodyOffsetX;

	public int bodyOffsetY;

	public Sprite bodySpriteEtc1Alpha;

	public bool bodySpriteEtc1AlphaApplyToDefSD;

	public bool bodySpriteEtc1AlphaApplyToDefHD;

	public int bodySpriteEtc1AlphaOriginalWidth;

	public int bodySpriteEtc1AlphaOriginalHeight;

	public List<AssetStoryNpcEmotionDesc> emotions;

	public int faceOffsetX;

	public int faceOffsetY;

	public Sprite overlaySprite;

	public int overlayOffsetX;

	public int overlayOffsetY;

	public int dialogOffsetY;

	public bool isMissingBody;

	public bool disableEmotionFade;

	public bool applyOffsetsOnCenterAppearScenario;

	public int offsetWhenCenteredX;

	public int offsetWhenCenteredY;

	/// <summary>
	/// Shared by every checkpoint getter and setter below. It is private and has no SerializeField,
	/// so Unity does not save it into the asset; each newly created or loaded instance starts at -1
	/// until a setter runs.
	/// </summary>
	private int onDemandResourcesCheckpointIndex = -1;

	/// <summary>
	/// Defaults to unchanged unless the asset sets another value.
	/// </summary>
	public StoryNpcOverlayComponentHierarchyPosition hierarchyPosition = StoryNpcOverlayComponentHierarchyPosition.unchanged;

	/// <summary>
	/// Both side flags default to true for newly created assets.
	/// </summary>
	public bool dialogOffsetAppliesToNpcSide = true;

	public bool dialogOffsetAppliesToPlayerSide = true;

	/// <summary>
	/// Returns the shared field with no check; -1 is its value before any setter has run on this
	/// instance.
	/// </summary>
	public int GetCheckpointIndex01()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex02()
	{
		return onDemandResourcesCheckpointIndex;
	}

	/// <summary>
	/// Stores index as given, with no range check, replacing whatever any other setter stored.
	/// </summary>
	public void SetCheckpointIndex01(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex03()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex04()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex02(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex03(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex04(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex05(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex06(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex07(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex05()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex06()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex07()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex08()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex09()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex08(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex09(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex10()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex10(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex11(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex12(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex11()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex12()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex13()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex14()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex15()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex16()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex13(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex14(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex17()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex15(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex16(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex18()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex19()
	{
		return onDemandResourcesCheckpointIndex;
	}

	/// <summary>
	/// Like every other setter, writes the one shared field whatever its suffix.
	/// </summary>
	public void SetCheckpointIndex32(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex20()
	{
		return onDemandResourcesCheckpointIndex;
	}

	/// <summary>
	/// Cuts id, idAka and property at their first space, keeping only the text before it; for
	/// example "npc01 happy" becomes "npc01". Null fields and strings with no space are left as
	/// they are. A string that begins with a space becomes empty, because IndexOf returns 0 and
	/// Substring(0, 0) yields "". A second call changes nothing, since the result holds no space.
	/// </summary>
	public void NormalizeStoryFields13()
	{
		// The null check comes first so Contains is never called on a null reference.
		if (id != null && id.Contains(" "))
		{
			id = id.Substring(0, id.IndexOf(" "));
		}
		if (idAka != null && idAka.Contains(" "))
		{
			idAka = idAka.Substring(0, idAka.IndexOf(" "));
		}
		if (property != null && property.Contains(" "))
		{
			property = property.Substring(0, property.IndexOf(" "));
		}
	}

	public void SetCheckpointIndex17(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex18(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex19(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex21()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex20(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex21(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex22()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex22(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex23(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex24(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex23()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex25(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex26(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex27(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public void SetCheckpointIndex28(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex24()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex25()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex29(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex26()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex27()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex30(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex28()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex29()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex30()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public int GetCheckpointIndex31()
	{
		return onDemandResourcesCheckpointIndex;
	}

	public void SetCheckpointIndex31(int index)
	{
		onDemandResourcesCheckpointIndex = index;
	}

	public int GetCheckpointIndex32()
	{
		return onDemandResourcesCheckpointIndex;
	}

	/// <summary>
	/// Like all the others, this getter just reads the shared field.
	/// </summary>
	public int GetCheckpointIndex33()
	{
		return onDemandResourcesCheckpointIndex;
	}
}
