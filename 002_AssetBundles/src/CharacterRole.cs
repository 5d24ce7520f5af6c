/// <summary>
/// One named role, narrator, at value 0 and the default.
/// </summary>
public enum CharacterRole
{
	narrator = 0,
}
