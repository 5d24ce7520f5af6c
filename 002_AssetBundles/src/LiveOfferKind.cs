/// <summary>
/// Names no values, so every value, the default 0 included, prints as its number.
/// </summary>
public enum LiveOfferKind
{
}
