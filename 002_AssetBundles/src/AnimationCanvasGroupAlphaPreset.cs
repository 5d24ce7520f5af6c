/*
 * Animates the alpha of the CanvasGroup on the same GameObject from one of several waveform
 * presets, recomputed at most once per logic interval. Awake picks a random phase offset for this
 * instance, spaced away from the previous instance's offset through a shared static. Awake also
 * gives the random preset a default interval in play mode. Each Update that passes the interval
 * adds the scaled preset intensity to the baseline, snaps the sum to 0 or 1 past the thresholds,
 * and writes the clamped result. The accessors return the stored value, which has not been
 * clamped.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimationCanvasGroupAlphaPreset : MonoBehaviour
{
    public LightingPreset preset;

    public AnimationTranslation animationTranslation;

    public float baselineIntensity = 0.0f;
    public float speedCoefficient = 1.0f;
    public float intensityCoefficient = 1.0f;

    public float ceilAtValueHeigherOrEqual = 1.0f;

    public bool randomSeed;

    public float logicUpdateInterval;

    public float floorAtValueLessOrEqual = 0f;

    public float timeOffsetAtStart = 0f;

    private CanvasGroup intensityVariableCanvasGroup;
    private float alpha;
    private float intensity;
    private float tempOffset;
    /// <summary>
    /// Shared by all instances; holds the last chosen offset so the next instance can draw one at
    /// least 0.66π away.
    /// </summary>
    private static float randomSeedOptimizer;
    private float tempTimer;

    // Use this for initialization
    private void Awake()
    {
        intensityVariableCanvasGroup = gameObject.GetComponent<CanvasGroup  >();
        if( randomSeed ) {
            // Up to ten draws; if none is far enough from the previous offset, the last draw is
            // kept anyway.
            for(int i = 0; i < 10; i += 1) {
                tempOffset = AppUtilities.RandomFloatRangeB(0f,2f*Mathf.PI);
                if(Mathf.Abs(randomSeedOptimizer-tempOffset) > 0.66f*Mathf.PI) {
                    break;
                }
            }
            randomSeedOptimizer = tempOffset;
        }
        // Without this, an interval near zero would draw a new random alpha every frame; 1/30 s
        // limits it to about 30 changes per second, and only at runtime.
        if( preset == LightingPreset.presetRandomValue &&
            logicUpdateInterval <= 0.0001f &&
            Application.isPlaying) {
            logicUpdateInterval = 1f/30f;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        tempTimer += Time.deltaTime;
        // The timer resets to zero rather than subtracting the interval, so any overshoot is
        // dropped; an interval of 0 runs every frame.
        if(tempTimer >= logicUpdateInterval) {
            tempTimer = 0f;
        } else {
            return;
        }
        alpha = baselineIntensity;
        intensity = 0f;
        if(preset == LightingPreset.presetCandle) {
            // Time comes from realtimeSinceStartup, so time scale has no effect. The first five
            // terms range from 0 up to their weights, 0.95 in total; the last adds between
            // -0.02125 and 0.02875.
            intensity +=
                0.15f * ( Mathf.Sin( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup *  25f * speedCoefficient ) + 1f ) / 2f +
                0.25f * ( Mathf.Sin( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup *  10f * speedCoefficient ) + 1f ) / 2f +
                0.20f * ( Mathf.Sin( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup *   5f * speedCoefficient ) + 1f ) / 2f +
                0.30f * ( Mathf.Sin( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup * 1.5f * speedCoefficient ) + 1f ) / 2f +
                0.05f * ( Mathf.Cos( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup *   1f * speedCoefficient ) + 1f ) / 2f +
                0.05f * ( Mathf.Cos( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup *   1f * speedCoefficient ) + 0.15f ) / 2f
            ;
        } else if(preset == LightingPreset.presetLightRay) {
            // Unlike the corrected preset, speedCoefficient does not scale the time term here.
            intensity +=
                (Mathf.Sin( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup )+1f)/2f
            ;
        } else if(preset == LightingPreset.presetLightRayCorrected) {
            intensity +=
                (Mathf.Sin( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup * speedCoefficient )+1f)/2f
            ;
        } else if(preset == LightingPreset.presetStarFlicker) {
            intensity +=
                (Mathf.Sin( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup * speedCoefficient )+1f)/2f
            ;
            // Keeps the value in 0..1 but close to zero for most of the cycle, e.g. 0.5 becomes
            // 0.0625.
            intensity = Mathf.Pow(intensity,4f);
        } else if(preset == LightingPreset.presetWindowFlicker) {
            if( Mathf.Sin( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup * speedCoefficient ) < 0f ) {
                // With intensityCoefficient 1 this cancels the baseline, so alpha is 0 on the
                // negative half of the sine and equals the baseline otherwise.
                intensity = -baselineIntensity;
            }
        } else if(preset == LightingPreset.presetDoorOpenClose) {
            float tempX = Mathf.Sin( tempOffset * speedCoefficient + timeOffsetAtStart + Time.realtimeSinceStartup * speedCoefficient );
            if(tempX < -0.1f) {
                intensity = -baselineIntensity;
            } else if(tempX < 0.1f) {
                // Linear ramp across tempX -0.1..0.1: adds 0 at -0.1, 0.5 at 0, and 1 at 0.1.
                intensity += 1f - (0.1f - tempX)/0.2f;
            } else {
                // With intensityCoefficient 1, alpha totals exactly 1.
                intensity = 1f-baselineIntensity;
            }
        } else if(preset == LightingPreset.presetRandomValue) {
            intensity = AppUtilities.RandomFloatRangeB(0f,1f);
        } else if(preset == LightingPreset.presetTranslationFadeToZeroAtEndpointsOnXAxis && null != animationTranslation) {
            // When animationTranslation is null, intensity stays 0 and alpha is just the baseline.
            intensity = GammaCurves.ClampedGammaCurve18(animationTranslation.GetLerp(),LerpMode.lerpFadeToZeroAtEndpoints,0.5f);
        }
        intensity *= intensityCoefficient;

        alpha += intensity;
        // Snaps rather than clamps, e.g. with a floor of 0.1, a value of 0.05 becomes 0.
        if(alpha < floorAtValueLessOrEqual) {
            alpha = 0f;
        } else if(alpha > ceilAtValueHeigherOrEqual) {
            alpha = 1f;
        }

        // Clamp01 catches values left between the thresholds but outside 0..1 when the floor is
        // below 0 or the ceiling above 1.
        intensityVariableCanvasGroup.alpha = Mathf.Clamp01(alpha);
    }

    /// <summary>
    /// Returns alpha before Clamp01, so it can lie outside 0..1.
    /// </summary>
    public float GetAlpha()
    {
        return alpha;
    }

    public float ReadAlpha01()
    {
        return alpha;
    }

    public float ReadAlpha02()
    {
        return alpha;
    }

    public float ReadAlpha03()
    {
        return alpha;
    }

    public float ReadAlpha04()
    {
        return alpha;
    }

    public float ReadAlpha05()
    {
        return alpha;
    }

    public float ReadAlpha06()
    {
        return alpha;
    }

    public float ReadAlpha07()
    {
        return alpha;
    }

    public float ReadAlpha08()
    {
        return alpha;
    }

    public float ReadAlpha09()
    {
        return alpha;
    }

    public float ReadAlpha10()
    {
        return alpha;
    }

    public float ReadAlpha11()
    {
        return alpha;
    }

    public float ReadAlpha12()
    {
        return alpha;
    }

    public float ReadAlpha13()
    {
        return alpha;
    }

    public float ReadAlpha14()
    {
        return alpha;
    }

    public float ReadAlpha15()
    {
        return alpha;
    }

    public float ReadAlpha16()
    {
        return alpha;
    }

    public float ReadAlpha17()
    {
        return alpha;
    }

    public float ReadAlpha18()
    {
        return alpha;
    }

    public float ReadAlpha19()
    {
        return alpha;
    }

    /// <summary>
    /// Returns the same field as GetAlpha and every other ReadAlpha accessor; it changes only on
    /// frames that pass the interval.
    /// </summary>
    public float ReadAlpha20()
    {
        return alpha;
    }
}
