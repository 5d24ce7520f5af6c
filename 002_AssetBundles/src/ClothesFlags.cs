/// <summary>
/// One named member, flagVariableClothesHierarchy, holding the value 0.
/// </summary>
public enum ClothesFlags
{
	flagVariableClothesHierarchy = 0,
}
