/// <summary>
/// An enum with no named members; values arise only from casts.
/// </summary>
public enum AuthorizationStatus
{
}
