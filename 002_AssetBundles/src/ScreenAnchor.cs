/// <summary>
/// Two screen anchors: TopLeft at 0 and BottomCenter at 1.
/// </summary>
public enum ScreenAnchor
{
	TopLeft = 0,
	BottomCenter = 1,
}
