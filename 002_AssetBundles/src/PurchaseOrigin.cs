/// <summary>
/// Where a purchase started, from None at 0 to SilentCheck at 5.
/// </summary>
public enum PurchaseOrigin
{
	None = 0,
	PurchaseIntent = 1,
	DirectPurchase = 2,
	RestorePurchases = 3,
	AutomatedCheck = 4,
	SilentCheck = 5,
}
