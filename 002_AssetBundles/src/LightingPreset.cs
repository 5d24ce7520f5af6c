/// <summary>
/// Eight lighting presets, numbered 0 to 7 in declaration order.
/// </summary>
public enum LightingPreset
{
	presetRandomValue = 0,
	presetCandle = 1,
	presetLightRay = 2,
	presetLightRayCorrected = 3,
	presetStarFlicker = 4,
	presetWindowFlicker = 5,
	presetDoorOpenClose = 6,
	presetTranslationFadeToZeroAtEndpointsOnXAxis = 7,
}
