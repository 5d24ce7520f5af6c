/// <summary>
/// Notification icons for tea, gem and heart, numbered 0 to 2.
/// </summary>
public enum NotificationIcon
{
	notiftea = 0,
	notifgem = 1,
	notifheart = 2,
}
