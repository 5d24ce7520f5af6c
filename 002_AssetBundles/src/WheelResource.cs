// Cast from the wheel slot 0..9; the name is the "it" key of the drop-chance table.
public enum WheelResource
{
	wofResourcesGems = 0,
	wofResourcesTea = 1,
	wofResourcesSp0 = 2,
	wofResourcesSp1 = 3,
	wofResourcesSp2 = 4,
	wofResourcesCard0 = 5,
	wofResourcesCard1 = 6,
	wofResourcesCard2 = 7,
	wofResourcesCard3 = 8,
	wofResourcesCard4 = 9,
}
