/// <summary>
/// One named source, MANUAL, at value 0 and the default.
/// </summary>
public enum ContentSource
{
	MANUAL = 0,
}
