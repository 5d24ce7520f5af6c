/// <summary>
/// Story hints numbered 0 to 8, with hintNone at 0.
/// </summary>
public enum StoryHint
{
	hintNone = 0,
	hintNewStory = 1,
	hintNewEpisodes = 2,
	hintContinuePlaying = 3,
	hintCompleted = 4,
	hintPlayAgain = 5,
	hintTryAgain = 6,
	hintSuggested = 7,
	hintInDevelopment = 8,
}
