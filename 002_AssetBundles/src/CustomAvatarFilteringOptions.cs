/*
 * Serializable filter settings: avatarFilter starts at -1, targetedAvatarFilters starts empty, and
 * every applies and apply flag starts false.
 */
using System.Collections.Generic;

[System.Serializable]
public class CustomAvatarFilteringOptions
{
	public int avatarFilter = -1;
	public List<int> targetedAvatarFilters = new List<int>();
	public bool appliesForTargetBody;
	public bool appliesForTargetFace;
	public bool appliesForTargetClothes;
	public bool appliesForTargetHair;
	public bool appliesForTargetTrinket;
	public bool appliesForTargetOverlay;
	public bool applyInsideStory;
	public bool applyInsideLobby;
}
