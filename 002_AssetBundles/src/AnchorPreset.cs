// Values other than doNotOverride hold the vertical offset factor times 100.
public enum AnchorPreset
{
	doNotOverride = 0,
}
