/// <summary>
/// Appearance modes; appearImmediatelyFadeIfNotSecondDelay is an alias of appearImmediate, value 0.
/// </summary>
public enum AppearAnimation
{
	appearImmediate = 0,
	appearImmediateFade = 1,
	appearDelayed = 2,
	appearImmediatelyFadeIfNotSecondDelay = appearImmediate,
}
