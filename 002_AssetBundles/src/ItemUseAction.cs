/// <summary>
/// Three item use actions; none is 0 and the default.
/// </summary>
public enum ItemUseAction
{
	none = 0,
	openFocusItem = 1,
	shuffleUse = 2,
}
