/// <summary>
/// Mutable holder for an integer score and level, both zero until assigned.
/// </summary>
public class ScoreData
{
	public int Score;

	public int Level;
}
