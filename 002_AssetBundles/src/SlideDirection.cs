// The value is the X sign of the slide.
public enum SlideDirection
{
	left = -1,
	center = 0,
	right = 1,
}
