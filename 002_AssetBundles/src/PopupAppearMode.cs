/// <summary>
/// How a popup appears: immediately, immediately with a fade, or delayed.
/// </summary>
public enum PopupAppearMode
{
	appearImmediate = 0,
	appearImmediateFade = 1,
	appearDelayed = 2,
}
