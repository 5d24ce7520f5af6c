/// <summary>
/// A line category with one named value, choice, at 0.
/// </summary>
public enum LineCategory
{
	choice = 0,
}
