/// <summary>
/// Sync modes: none 0, user 1, auto 2.
/// </summary>
public enum SyncMode
{
	none = 0,
	user = 1,
	auto = 2,
}
