/// <summary>
/// Three player states numbered 0 to 2: playing, killing, wasted.
/// </summary>
public enum PlayerState
{
	playing = 0,
	killing = 1,
	wasted = 2,
}
