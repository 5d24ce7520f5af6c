/// <summary>
/// One named shape, wide, at value 0 and the default.
/// </summary>
public enum ImageShape
{
	wide = 0,
}
