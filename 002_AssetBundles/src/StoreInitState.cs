/// <summary>
/// Store initialisation states, from NotInitialized at 0 to Failed at 4.
/// </summary>
public enum StoreInitState
{
	NotInitialized = 0,
	Idle = 1,
	Progress = 2,
	Success = 3,
	Failed = 4,
}
