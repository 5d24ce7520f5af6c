// Common is the shared bundle folder; other values are anthology numbers cast from int.
public enum AnthologyId
{
	Common = 0,
}
