// Stored as an int in Account.ChapterIndex; PopupSettingsManager reads facebook 1, google 2, apple 4, token 5, steam 6.
public enum LoginProvider
{
	none = 0,
	facebook = 1,
	google = 2,
	googlePlay = 3,
	apple = 4,
	token = 5,
	steam = 6,
	device = 7,
}
