/// <summary>
/// Empty data class whose constructor does nothing.
/// </summary>
public class PlaceholderData
{
    public PlaceholderData()
    {
    }
}
