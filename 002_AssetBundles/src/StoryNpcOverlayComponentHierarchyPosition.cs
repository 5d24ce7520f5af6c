// The value is used as a sibling index.
public enum StoryNpcOverlayComponentHierarchyPosition
{
	unchanged = 0,
}
