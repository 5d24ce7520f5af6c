/// <summary>
/// Three animation speeds, ordered from slow at 0 to fast at 2.
/// </summary>
public enum AnimationSpeed
{
	slow = 0,
	normal = 1,
	fast = 2,
}
