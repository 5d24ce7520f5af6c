// The four type suffixes of a stored event variable (PlayerProfile.FindEventValue tries 0..3). The code
// names none of them, so each prints as its number.
public enum ValueType
{
}
