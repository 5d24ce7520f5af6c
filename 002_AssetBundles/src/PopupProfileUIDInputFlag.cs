// The flag of PopupProfileUIDInput: 0 searches a friend by user id, 2 by nickname.
public enum PopupProfileUIDInputFlag
{
	ViewForeignProfileByModalityAddFriends = 0,
	ViewForeignProfileByModalityFriends = 2,
}
