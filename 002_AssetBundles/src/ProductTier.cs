/// <summary>
/// Product tiers 0 to 5; note that the name Tier3 holds 4, not 3.
/// </summary>
public enum ProductTier
{
	free = 0,
	premium = 1,
	bulk = 2,
	story = 3,
	Tier3 = 4,
	Tier5 = 5,
}
