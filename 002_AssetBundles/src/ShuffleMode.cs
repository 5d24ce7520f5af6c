/// <summary>
/// Shuffle modes: incremental at 0 and random at 1.
/// </summary>
public enum ShuffleMode
{
	incremental = 0,
	random = 1,
}
