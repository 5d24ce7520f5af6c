// Values other than doNotOverride hold the vertical offset factor times 100.
public enum AnchorPresetOverride
{
	doNotOverride = 0,
}
