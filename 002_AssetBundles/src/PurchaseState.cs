/// <summary>
/// Fourteen purchase and validation states, 0 to 13; Idle, Default, None and Success are all
/// distinct values.
/// </summary>
public enum PurchaseState
{
	Idle = 0,
	PurchaseInProgress = 1,
	PurchaseFailed = 2,
	ValidateInProgress = 3,
	ValidatePending = 4,
	ValidateSuccess = 5,
	ValidateFailed = 6,
	ValidateException = 7,
	Default = 8,
	None = 9,
	PurchaseError = 10,
	PurchaseSuccess = 11,
	Success = 12,
	UserAbort = 13,
}
