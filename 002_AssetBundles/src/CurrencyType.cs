public enum CurrencyType
{
	Primary = 0,
	hardCurrency = 1,
	energy = 2,
}
