// highEnd is 0: HideGameObjectForDeviceTierHigh and CardItem test the value against 0.
public enum GraphicsQualityTier
{
	highEnd = 0,
	midEnd = 1,
	lowEnd = 2,
	veryLowEnd = 3,
	minimum = 4,
	High = 5,
}
