// Five pan stops from left to right; the difference of two values counts the steps.
public enum HorizontalAlignment
{
	left = 0,
	leftCenter = 1,
	center = 2,
	rightCenter = 3,
	right = 4,
}
