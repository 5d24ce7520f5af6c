/// <summary>
/// Two build environments; Development is 0 and therefore the default.
/// </summary>
public enum BuildEnvironment
{
	Development = 0,
	Production = 1,
}
