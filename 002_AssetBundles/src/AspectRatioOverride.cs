// Values other than doNotOverride hold the critical aspect ratio times 100.
public enum AspectRatioOverride
{
	doNotOverride = 0,
	aspectRatio216 = 216,
	aspectRatio225 = 225,
}
