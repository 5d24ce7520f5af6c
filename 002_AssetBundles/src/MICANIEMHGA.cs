public enum MICANIEMHGA
{
	choice = 0,
}
