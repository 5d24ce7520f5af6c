/// <summary>
/// Validation states: Idle at 0, then in progress, success, failure and exception as 1 to 4.
/// </summary>
public enum ValidationState
{
	Idle = 0,
	ValidateInProgress = 1,
	ValidateSuccess = 2,
	ValidateFailed = 3,
	ValidateException = 4,
}
