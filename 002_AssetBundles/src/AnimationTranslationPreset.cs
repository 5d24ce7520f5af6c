/*
 * Moves a UI element up and down around the anchored position it had at Awake, leaving x where it
 * currently is. Each frame the preset picks a pair of offsets, and a sine of real time blends
 * between them. Awake must run before Update because it caches the RectTransform and the base
 * position. A random phase seed, kept apart from the previous instance's seed, keeps several
 * elements out of step.
 */
using UnityEngine;

public class AnimationTranslationPreset : MonoBehaviour
{
	public FloatPreset preset;
	public float speedCoefficient = 1f;
	public float intensityCoefficient = 1f;
	public bool randomSeed = true;
	private Vector2 motionArrayPOS = new Vector2(0f, 10f);
	private Vector2 motionArrayNEG = new Vector2(0f, -10f);
	private Vector2 motionArrayPOS_SHIP = new Vector2(0f, 3f);
	private Vector2 motionArrayNEG_SHIP = new Vector2(0f, -3f);
	private Vector2 motionArrayPOS_FISH = new Vector2(0f, 12f);
	private Vector2 motionArrayNEG_FISH = new Vector2(0f, -12f);
	private Vector2 startingPos;
	private Vector2 savePos;
	private RectTransform rect;
	private float seed;
	/// <summary>
	/// Shared by all instances: the seed most recently chosen, which the next Awake tries to stay
	/// away from.
	/// </summary>
	private static float PredotSeed;
	private void Update()
	{
		if (preset == FloatPreset.presetMovementFloat)
		{
			float t = (Mathf.Sin(seed * speedCoefficient + Time.realtimeSinceStartup * speedCoefficient) + 1f) / 2f;
			// The factor runs from 0.25 to 0.75, so t stays between 0 and 0.75. For example, a
			// sine of 1 and a cosine of 0 give t = 0.5.
			t *= 0.25f + (Mathf.Cos(seed * speedCoefficient + Time.realtimeSinceStartup * speedCoefficient) + 1f) / 4f;
			startingPos = savePos + Vector2.Lerp(motionArrayPOS * intensityCoefficient, motionArrayNEG * intensityCoefficient, t);
			startingPos.x = rect.anchoredPosition.x;
			LayoutHelper.Move(rect, startingPos);
		}
		else if (preset == FloatPreset.presetFloatShip)
		{
			float t = (Mathf.Sin(seed * speedCoefficient + Time.realtimeSinceStartup * speedCoefficient) + 1f) / 2f;
			startingPos = savePos + Vector2.Lerp(motionArrayPOS_SHIP * intensityCoefficient, motionArrayNEG_SHIP * intensityCoefficient, t);
			startingPos.x = rect.anchoredPosition.x;
			LayoutHelper.Move(rect, startingPos);
		}
		if (preset == FloatPreset.presetMovementBumps)
		{
			float t = (Mathf.Sin(seed * speedCoefficient + Time.realtimeSinceStartup * speedCoefficient) + 1f) / 2f;
			t *= 0.25f + (Mathf.Cos(seed * speedCoefficient + Time.realtimeSinceStartup * speedCoefficient) + 1f) / 4f;
			startingPos = savePos + Vector2.Lerp(motionArrayPOS_FISH * intensityCoefficient, motionArrayNEG_FISH * intensityCoefficient, t);
			startingPos.x = rect.anchoredPosition.x;
			LayoutHelper.Move(rect, startingPos);
		}
	}
	private void Awake()
	{
		rect = base.gameObject.GetComponent<RectTransform>();
		savePos = rect.anchoredPosition;
		if (randomSeed)
		{
			// Makes up to 10 draws, wanting one more than about 2.07 radians from the previous
			// seed. If none qualifies, the last draw is kept.
			for (int i = 0; i < 10; i++)
			{
				seed = AppUtilities.RandomFloatRangeB(0f, (float)System.Math.PI * 2f);
				if (Mathf.Abs(PredotSeed - seed) > 2.0734513f)
				{
					break;
				}
			}
			PredotSeed = seed;
		}
	}
}
