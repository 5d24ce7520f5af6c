/// <summary>
/// One named value, osWin at 0; any other value prints as its number.
/// </summary>
public enum OperatingSystem
{
	osWin = 0,
}
