/// <summary>
/// Plain mutable record of name, description, count and category; starts disabled.
/// </summary>
public class DataRecord {
	public string Name;
	public string Description;
	public int Count;
	public string Category;

	public bool IsEnabled = false;
}
