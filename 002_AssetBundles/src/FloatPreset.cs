/// <summary>
/// Three float presets numbered 0 to 2, presetMovementFloat first.
/// </summary>
public enum FloatPreset
{
	presetMovementFloat = 0,
	presetFloatShip = 1,
	presetMovementBumps = 2,
}
