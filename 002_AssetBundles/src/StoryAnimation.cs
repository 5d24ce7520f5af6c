/// <summary>
/// Six story animations 0 to 5; the even values come from or go to the left.
/// </summary>
public enum StoryAnimation
{
	animationStoryAppearFromLeft = 0,
	animationStoryAppearFromRight = 1,
	animationStoryDisappearToLeft = 2,
	animationStoryDisappearToRight = 3,
	animationChoiceMetaAppearFromLeft = 4,
	animationChoiceMetaAppearFromRight = 5,
}
