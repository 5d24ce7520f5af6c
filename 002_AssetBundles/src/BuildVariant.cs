// Stored in the save file as an int (gmmd).
public enum BuildVariant
{
	full = 0,
	lite = 1,
}
