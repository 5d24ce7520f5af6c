// SemaphoreManager keeps one counter per value, so every value is below 5.
public enum HideTarget
{
	none = 0,
	popups = 1,
}
