/// <summary>
/// Gets and sets one value held as a string.
/// </summary>
public interface IValueHolder
{
	string GetValue();
	void SetValue(string value);
}
