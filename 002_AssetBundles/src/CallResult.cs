/// <summary>
/// Call outcomes; none is 0, the default before any result arrives.
/// </summary>
public enum CallResult
{
	none = 0,
	success = 1,
	exception = 2,
	requestProcessingUnderway = 3,
}
