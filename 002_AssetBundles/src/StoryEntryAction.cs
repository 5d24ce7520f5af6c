public enum StoryEntryAction
{
	none = 0,
	stayInLobby = 1,
	loadIntoStory = 2,
	autoLoadStory = 3,
	openActiveStory = 4,
	storyTransition = 5,
}
