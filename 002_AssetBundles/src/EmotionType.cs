// Names are matched over the values 0..25; count (26) means no emotion.
public enum EmotionType
{
	neutral = 0,
	smile = 1,
	laugh = 2,
	fear = 3,
	surprise = 4,
	sadness = 5,
	disappointment = 6,
	scream = 7,
	count = 26,
}
