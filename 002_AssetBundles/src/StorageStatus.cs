// Indexes the three-entry quality tables of ImageEffectsSelector.
public enum StorageStatus
{
	Medium = 1,
	High = 2,
}
