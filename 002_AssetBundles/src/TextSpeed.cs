// The value is the pan speed: duration = shift * value / 10000; immediate (0) moves at once.
public enum TextSpeed
{
	immediate = 0,
	fast = 25,
	normal = 50,
	talk = 75,
	slow = 100,
	slower = 150,
	slowest = 200,
	cosmic = 400,
}
