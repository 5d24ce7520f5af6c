/// <summary>
/// Two processing states: Idle at 0 and Busy at 1.
/// </summary>
public enum ProcessingStatus
{
	Idle = 0,
	Busy = 1,
}
