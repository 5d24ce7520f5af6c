// Stored in the save file as an int (gmmd).
public enum BuildVariant
{
	lite = 0,
	full = 1,
}
