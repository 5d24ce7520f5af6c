// Cast from the int msgt of a server message.
public enum ProfileMessageType
{
	profileMessageNewBadge = 0,
	profileMessageUserAccept = 1,
	profileMessageUserReject = 2,
	profileMessageUserDelete = 3,
	profileMessageLeveUp = 4,
	profileMessageSpecialCurrency0Received = 5,
	profileMessageSpecialCurrency1Received = 6,
	profileMessageSpecialCurrency2Received = 7,
	profileMessageFromTheDevs = 8,
	profileMessageImportant = 9,
}
