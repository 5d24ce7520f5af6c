// Energy is 0 (the shop's first filter view, PurchasingViewManager filterMode); Account.GetNetBalance names it Primary.
public enum CurrencyType
{
	Primary = 0,
	hardCurrency = 1,
	energy = Primary,
}
