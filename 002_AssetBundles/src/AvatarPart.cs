// The value indexes ContentDescriptor.Components (body 0, hair 1, clothes 2, face 3, trinket 4, overlay 5).
public enum AvatarPart
{
	body = 0,
	hair = 1,
	clothes = 2,
	face = 3,
	trinket = 4,
	overlay = 5,
}
