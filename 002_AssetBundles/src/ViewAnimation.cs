/// <summary>
/// The same names and numbers as PopupAnimation.
/// </summary>
public enum ViewAnimation
{
	animationAppear = 0,
	animationAppearCached = 1,
	animationDisappearCached = 2,
}
