/// <summary>
/// Navigation direction: none 0, next 1, previous 2.
/// </summary>
public enum NavigationDirection
{
	none = 0,
	next = 1,
	prev = 2,
}
