/// <summary>
/// PingPong is an alias of lerpFadeToZeroAtEndpoints: both names mean 1.
/// </summary>
public enum LerpMode
{
	PingPong = lerpFadeToZeroAtEndpoints,
	lerpFadeToZeroAtEndpoints = 1,
}
