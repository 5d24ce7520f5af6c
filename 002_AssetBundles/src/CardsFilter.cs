/// <summary>
/// Two card filters; cardsFilterNone is 0 and the default value.
/// </summary>
public enum CardsFilter
{
	cardsFilterNone = 0,
	cardsFilterCollected = 1,
}
