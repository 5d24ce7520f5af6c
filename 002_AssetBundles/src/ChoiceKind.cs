/// <summary>
/// One named kind, Default, at value 0, the enum's default.
/// </summary>
public enum ChoiceKind
{
	Default = 0,
}
