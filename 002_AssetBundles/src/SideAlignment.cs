// The value is the X sign of a character's body offset; center shares none's value.
public enum SideAlignment
{
	left = -1,
	none = 0,
	center = 0,
}
