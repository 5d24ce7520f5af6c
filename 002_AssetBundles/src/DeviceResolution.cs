// The value is the environment height; one (1366) leaves no room to pan.
public enum DeviceResolution
{
	one = 1366,
}
