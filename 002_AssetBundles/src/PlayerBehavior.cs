// The player's standing that the store reads: the last premium level unlocked (0 for none).
public class PlayerBehavior
{
	public static PlayerBehavior Instance { get; } = new PlayerBehavior();

	public int lastPremiumLevelUnlocked;
}
