// The name is a bundle variant.
public enum TextureQuality
{
	hd = 0,
	sd = 1,
}
