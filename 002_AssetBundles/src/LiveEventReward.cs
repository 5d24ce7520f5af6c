// Cast from the int eventType of a live event.
public enum LiveEventReward
{
	liveEventMessage = 0,
	liveEventFreeTea = 1,
	liveEventFreeDiamonds = 2,
	liveEventFreeStory = 3,
	liveEventBonusStory = 4,
	liveEventFreeAvatar = 5,
	liveEventFreeChapter = 6,
	liveEventFreeRomantic = 7,
}
