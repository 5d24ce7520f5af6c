// Five pan stops from bottom to top; the difference of two values counts the steps.
public enum VerticalPosition
{
	bottom = 0,
	bottomCenter = 1,
	center = 2,
	topCenter = 3,
	top = 4,
}
