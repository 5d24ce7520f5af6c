namespace UTNotifications
{
	// Written as a byte before each value.
	public enum ValueTag
	{
		Integer = 0,
		Float = 1,
		Double = 2,
		Boolean = 3,
		String = 4,
	}
}
