/*
 * Shrinks a UI RectTransform when the display aspect ratio exceeds a threshold, so an asset laid
 * out assetWidthHd units wide within a 1920-unit reference width still fits, and can shift it
 * vertically by an amount tied to the shrink. Awake captures the starting scale and anchored
 * position, and Start calls RescaleObject unless isIdleState is set; OnEnable does too when
 * rescaleOnEnable is also set. RescaleObject always scales from the captured originals and
 * restores them when a later check no longer needs shrinking. Static helpers repeat the same scale
 * math for callers without an instance.
 */
using UnityEngine;

public class NarrowScreenScaler : MonoBehaviour
{
    public float verticalOffsetFactor;
    
    /// <summary>
    /// When not doNotOverride, the enum's numeric value divided by 100 replaces
    /// verticalOffsetFactor.
    /// </summary>
    public AnchorPreset verticalOffsetFactorOverride = AnchorPreset.doNotOverride;
    public float assetWidthHd = 822;

    public bool rescaleOnEnable;
    public bool isIdleState;
    /// <summary>
    /// Captured in Awake; every rescale multiplies these rather than the current scale, so repeated
    /// calls don't compound.
    /// </summary>
    private Vector3 initialScale = new Vector3(1, 1, 1);
    private Vector2 initialAnchoredPosition = new Vector2(0, 0);

    private Vector3 newScale = new Vector3(1, 1, 1);
    private Vector2 newAnchoredPosition = new Vector2(0, 0);


    private RectTransform _rectTransform;
    private bool hasBeenScaledDown;
    /// <summary>
    /// Offset factor used by the last scale-down; a nonzero value tells later passes that the
    /// anchored position was moved and must be reset.
    /// </summary>
    private float _lastVerticalScale;

    /// <summary>
    /// Static, so it switches logging for every instance and the static helpers at once.
    /// </summary>
    public static bool showLogs = true;
    public AspectRatioOverride criticalAspectRatioOverride = AspectRatioOverride.doNotOverride;

    private void Awake()
    {

        _rectTransform = gameObject.GetComponent<RectTransform>();
        
        // Store the [ initial scale ] and [ initial anchored position ] from the game object:
        
        newScale = initialScale = _rectTransform.localScale;
        initialAnchoredPosition = _rectTransform.anchoredPosition;
    }

    private void Start()
    {
        if (isIdleState) {
            return;
        }

        // Unity runs OnEnable before Start, so with rescaleOnEnable set the first activation
        // rescales twice; the scale comes out the same because it starts from initialScale.
        RescaleObject();
    }

    private void OnEnable()
    {
        if (isIdleState) {
            return;
        }

        if (rescaleOnEnable) {
            RescaleObject();
        }
    }
    
    private void RescaleObject()
    {
        // Default threshold; with an override the enum's numeric value over 100 is used, e.g. an
        // underlying value of 200 would give 2.0.
        float minimumAspectRatio = 2.333f;
        
        if (criticalAspectRatioOverride != AspectRatioOverride.doNotOverride) {
            minimumAspectRatio = (int) criticalAspectRatioOverride;
            minimumAspectRatio /= 100f;
        }
        
        if (
            (criticalAspectRatioOverride == AspectRatioOverride.doNotOverride && DisplayQualityManager.GetAspectRatio() > 2.3333333f)
            ||
            (criticalAspectRatioOverride != AspectRatioOverride.doNotOverride && DisplayQualityManager.GetAspectRatio() > minimumAspectRatio)
        )
        {
            // Factor that makes the asset fit: with assetWidthHd 822 and aspect 2.5, 1920 / 822 /
            // 2.5 ≈ 0.934.
            float adjustedScale = Mathf.Abs(1920 / assetWidthHd / DisplayQualityManager.GetAspectRatio());

            // Factors of 0.999 or more count as no shrink, so ratios just over the default
            // threshold (up to about 2.338 for 822) fall to the revert branch.
            if (adjustedScale < 0.999f)
            {
                newScale = new Vector3(initialScale.x * adjustedScale, initialScale.y * adjustedScale, initialScale.z);
                LayoutHelper.SetScale(_rectTransform, newScale.x, newScale.y, newScale.z);

                // Undo the previous pass's offset first so the new offset starts from the original
                // position instead of stacking.
                if (Mathf.Abs(_lastVerticalScale) > 0.001f) {
                    LayoutHelper.ResetAnchoredPosition(_rectTransform, initialAnchoredPosition);
                }

                _lastVerticalScale = verticalOffsetFactor;

                if (verticalOffsetFactorOverride != AnchorPreset.doNotOverride) {
                    _lastVerticalScale = (int) verticalOffsetFactorOverride;
                    _lastVerticalScale /= 100f;                    
                }

                if (Mathf.Abs(_lastVerticalScale) > 0.001f) {
                    // Offset grows with the shrink: factor 0.5 and scale 0.934 give 0.5 * 1366 *
                    // 0.066 ≈ 45 units.
                    LayoutHelper.SetAnchoredPosition(_rectTransform, new Vector2(0, _lastVerticalScale * 1366 * (1 - adjustedScale)));
                }
                                
                
                // Read back so GetNewAnchoredPosition reports what LayoutHelper actually set.
                newAnchoredPosition = _rectTransform.anchoredPosition;
                hasBeenScaledDown = true;
                
                if (showLogs)
                {
                    AppUtilities.DiscardNoticeB("NarrowScreenScaler(): applied a " + adjustedScale + " scale to object " + gameObject.name);
                }
            }
            else if (hasBeenScaledDown)
            {
                LayoutHelper.SetScale(_rectTransform, initialScale.x, initialScale.y, initialScale.z);
                
                if (Mathf.Abs(_lastVerticalScale) > 0.001f) {
                    LayoutHelper.ResetAnchoredPosition(_rectTransform, initialAnchoredPosition);
                }
                
                newAnchoredPosition = initialAnchoredPosition;
                newScale = initialScale;
                hasBeenScaledDown = false;
                
                if (showLogs)
                {
                    AppUtilities.DiscardNoticeB("NarrowScreenScaler(): reverted scale to original");
                }
            }
        }
        else if (hasBeenScaledDown)
        {
            LayoutHelper.SetScale(_rectTransform, initialScale.x, initialScale.y, initialScale.z);
            
            if (Mathf.Abs(_lastVerticalScale) > 0.001f) {
                LayoutHelper.ResetAnchoredPosition(_rectTransform, initialAnchoredPosition);
            }
            
            newAnchoredPosition = initialAnchoredPosition;
            newScale = initialScale;
            hasBeenScaledDown = false;
            
            if (showLogs)
            {
                AppUtilities.DiscardNoticeB("NarrowScreenScaler(): reverted scale to original");
            }
        }
    }

    /// <summary>
    /// Last position applied by this component, or the original once reverted.
    /// </summary>
    public Vector2 GetNewAnchoredPosition()
    {
        return newAnchoredPosition;
    }

    public Vector3 GetNewScale()
    {
        return newScale;
    }

    /// <summary>
    /// Scaling a unit vector returns the bare factor, or 1 when no shrink applies.
    /// </summary>
    public static float CalculateNewScaleUtil(float assetWidthHd = 822, AspectRatioOverride criticalAspectRatioOverride = AspectRatioOverride.doNotOverride)
    {
        return CalculateNewScaleUtil(new Vector3(1, 1, 1), assetWidthHd, criticalAspectRatioOverride).x;
    }

    /// <summary>
    /// Mirrors RescaleObject's threshold and factor but only returns a value; it changes no object
    /// and keeps z.
    /// </summary>
    public static Vector3 CalculateNewScaleUtil(Vector3 inputScale, float assetWidthHd = 822, AspectRatioOverride criticalAspectRatioOverride = AspectRatioOverride.doNotOverride)
    {
        float minimumAspectRatio = 2.333f;
        
        if (criticalAspectRatioOverride != AspectRatioOverride.doNotOverride) {
            minimumAspectRatio = (int) criticalAspectRatioOverride;
            minimumAspectRatio /= 100f;
        }
        
        if (
            (criticalAspectRatioOverride == AspectRatioOverride.doNotOverride && DisplayQualityManager.GetAspectRatio() > 2.3333333f)
            ||
            (criticalAspectRatioOverride != AspectRatioOverride.doNotOverride && DisplayQualityManager.GetAspectRatio() > minimumAspectRatio)
        )
        {
            float adjustedScale = Mathf.Abs(1920 / assetWidthHd / DisplayQualityManager.GetAspectRatio());

            if (adjustedScale < 0.999f)
            {
                if (showLogs)
                {
                    AppUtilities.DiscardNoticeB("NarrowScreenScaler.CalculateNewScaleUtil(): returned a " + adjustedScale + " scale");
                }
                
                return new Vector3(inputScale.x * adjustedScale, inputScale.y * adjustedScale, inputScale.z);
            }
        }

        return inputScale;        
    }

    /// <summary>
    /// True when the aspect ratio exceeds 1920 / assetWidthHd, about 2.336 for 822; unlike the
    /// other checks it ignores the overrides and the 0.999 tolerance.
    /// </summary>
    public static bool ScreenIsTooNarrow(float assetWidthHd = 822) {

        if (DisplayQualityManager.GetAspectRatio() > (1920 / assetWidthHd)) {
            return true;
        }

        return false;
    }
}
