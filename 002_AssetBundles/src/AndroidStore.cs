/// <summary>
/// Declares an enum with no named members; its values come only from casts or default.
/// </summary>
public enum AndroidStore
{
}
