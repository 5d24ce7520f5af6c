/// <summary>
/// Sixteen reward sources numbered 0 to 15, in alphabetical order of the names after the reward
/// prefix, so inserting one among them shifts every later number.
/// </summary>
public enum RewardSource
{
	rewardAchievements = 0,
	rewardDailyLogin = 1,
	rewardDiamondRush = 2,
	rewardFirstEpisode = 3,
	rewardFreeDiamonds = 4,
	rewardFreeEnergy = 5,
	rewardFreePass = 6,
	rewardNewsletterSubscribe = 7,
	rewardNewsletterUnsubscribe = 8,
	rewardOffer = 9,
	rewardPromoCodes = 10,
	rewardReplayEpisode = 11,
	rewardShoppingDay = 12,
	rewardStoryComplete = 13,
	rewardSubsequentEpisode = 14,
	rewardTeaParty = 15,
}
