/// <summary>
/// Holds X and Y scale factors, each starting at 1.
/// </summary>
public class ScaleSettings2
{
    public float ScaleX = 1f;
    public float ScaleY = 1f;
    public ScaleSettings2()
    {
    }
}
