/// <summary>
/// Five gift card actions, two send modes and three view modes.
/// </summary>
public enum GiftCardAction
{
	sendGiftCardByProfileId = 0,
	sendGiftCardByUserId = 1,
	viewGiftCardAsCollected = 2,
	viewGiftCardAsIncomingGift = 3,
	viewGiftCardAsWon = 4,
}
