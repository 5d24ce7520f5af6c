/*
 * Reshapes a progress value into a gamma-curved rise and fall, but only for ping-pong mode.
 */
using UnityEngine;

public class GammaCurves
{
	public static float ClampedGammaCurve18(float value, LerpMode mode, float gamma = 1f)
	{
		if (mode == LerpMode.PingPong)
		{
			value = Mathf.Clamp01(value);
			// Folds into a triangle, so 0.25 and 0.75 both become 0.5 before gamma; other modes
			// return the input unchanged.
			if (value < 0.5f)
			{
				value = value / 0.5f;
			}
			else
			{
				value = (1f - value) / 0.5f;
			}
			value = Mathf.Pow(value, gamma);
		}
		return value;
	}
}
