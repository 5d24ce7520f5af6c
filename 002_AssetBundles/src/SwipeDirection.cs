/// <summary>
/// Swipe directions: none at 0, then left, right, up and down as 1 to 4.
/// </summary>
public enum SwipeDirection
{
	none = 0,
	left = 1,
	right = 2,
	up = 3,
	down = 4,
}
