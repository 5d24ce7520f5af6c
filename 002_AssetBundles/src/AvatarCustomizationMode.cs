/// <summary>
/// One named mode, value 0, which is also the default.
/// </summary>
public enum AvatarCustomizationMode
{
	avatarCustomizationAutoSuffixAndSync = 0,
}
