// ThemeManager loops from bright to dark; stored as an int (ltt).
public enum ThemeVariant
{
	bright = 0,
	dark = 1,
}
