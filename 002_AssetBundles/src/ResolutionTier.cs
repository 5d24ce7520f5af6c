// The value is the environment width; one (768) leaves no room to pan.
public enum ResolutionTier
{
	one = 768,
}
