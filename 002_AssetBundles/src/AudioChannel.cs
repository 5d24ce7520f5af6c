/// <summary>
/// Three audio channels, numbered 0 to 2, sfx first.
/// </summary>
public enum AudioChannel
{
	sfx = 0,
	music = 1,
	ambient = 2,
}
