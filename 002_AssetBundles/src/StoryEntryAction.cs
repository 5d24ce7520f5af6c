/// <summary>
/// autoLoadStory and openActiveStory are aliases of loadIntoStory (2); values 3 and 4 have no name.
/// </summary>
public enum StoryEntryAction
{
	none = 0,
	stayInLobby = 1,
	loadIntoStory = 2,
	autoLoadStory = loadIntoStory,
	openActiveStory = loadIntoStory,
	storyTransition = 5,
}
