// Kinds of item shown in a profile grid.
public enum AssetCategory
{
	Icon = Avatar,
	Char = 1,
	Story = 2,
	Avatar = 3,
	Card = 4,
}
