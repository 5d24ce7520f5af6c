// The value is used as a sibling index.
public enum OverlayHierarchyPosition
{
	unchanged = 0,
	afterBodyAndFace = 1,
	afterTrinket = 2,
	afterClothes = 3,
	afterHair = 4,
	afterOverlay = 5,
}
