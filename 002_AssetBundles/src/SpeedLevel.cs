/// <summary>
/// Three speed levels in rising order: Slow 0, Normal 1, Fast 2.
/// </summary>
public enum SpeedLevel
{
	Slow = 0,
	Normal = 1,
	Fast = 2,
}
