// stat0..stat6 index the seven stats of a save.
public enum StatKind
{
	stat0 = 0,
	stat1 = 1,
	stat2 = 2,
	stat3 = 3,
	stat4 = 4,
	stat5 = 5,
	stat6 = 6,
	none = 7,
	ungated = 8,
}
