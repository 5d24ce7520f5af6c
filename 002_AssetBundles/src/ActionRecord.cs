/// <summary>
/// Plain data record for one action: identity, index, offset, size, an icon and display strings
/// that default to empty.
/// </summary>
public class ActionRecord {
	public int Id;

	public string Name;

	public int Index;

	public int OffsetX;

	public int OffsetY;

	public int Width;

	public int Height;

	public LobbyData Icon;

	public string Text = "";

	public string Tooltip = "";

	public string Caption = "";

	public string Description = "";
}
