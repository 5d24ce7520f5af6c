/// <summary>
/// Render states: transparent 0, opaque 1, busy 2.
/// </summary>
public enum RenderState
{
	transparent = 0,
	opaque = 1,
	busy = 2,
}
