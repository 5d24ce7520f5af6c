// Only the first two values are matched by name.
public enum NumberFormat
{
	standard = 0,
	integer = 1,
}
