/// <summary>
/// Five visibility states; undefined is 0, the default of new fields.
/// </summary>
public enum AvatarVisibility
{
	undefined = 0,
	unlocked = 1,
	hidden = 2,
	exposed = 3,
	exposable = 4,
}
