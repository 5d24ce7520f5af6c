public enum LerpMode
{
	PingPong = 0,
	lerpFadeToZeroAtEndpoints = 1,
}
