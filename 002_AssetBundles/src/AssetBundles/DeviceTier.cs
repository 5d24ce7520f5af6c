namespace AssetBundles
{
	// Download signal. The running-load limit is divided by the value of any state but ultra, so no value is 0 but ultra's.
	public enum DeviceTier
	{
		ultra = 0,
		unknown = 1,
		high = 2,
		mid = 3,
		low = 4,
	}
}
