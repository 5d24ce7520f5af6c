/// <summary>
/// Static calls pass string reads and writes to one shared IValueHolder, which is made as a
/// ClipboardService on first use and then reused.
/// </summary>
public class StorageFacade
{
    private static IValueHolder holder;
    private static IValueHolder Holder
    {
        get
        {
            if (holder == null)
            {
                holder = new ClipboardService();
            }
            return holder;
        }
    }
    public static string GetValue()
    {
        return Holder.GetValue();
    }
    public static void SetValue(string value)
    {
        Holder.SetValue(value);
    }
}
