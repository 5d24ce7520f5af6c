// Stored as an int (ltwt).
public enum ChapterTheme
{
	none = 0,
	vacation = 1,
	fantasy = 2,
}
