/*
 * Rescales a UI RectTransform when the reported aspect ratio is below 1920:1440 (4:3). It grows
 * the object's x and y scale, can shift it vertically, and restores the values captured in Awake
 * once the ratio no longer calls for it. Start, and OnEnable when rescaleOnEnable is set, call
 * _TryBasicRescale unless isIdleState is set. _changesWereMade records whether a revert is due.
 * Static helpers repeat the scale maths without touching any object.
 */
using UnityEngine;

public class WideScreenScaler : MonoBehaviour
{
    /// "Ideal" height in arbitrary units (see assets bellow).
    const float IDEAL_HEIGHT = 1440;
    const float IDEAL_WIDTH = 1920;

    public static bool showLogs = true;

    public AnchorPresetOverride verticalOffsetFactorOverride = AnchorPresetOverride.doNotOverride;
    public float verticalOffsetFactor = -0.5f;
    /// <summary>
    /// The factor is 1920 / assetWidthHd / aspect ratio, so this width sets how strongly the object
    /// grows.
    /// </summary>
    public float assetWidthHd = IDEAL_HEIGHT;

    public bool rescaleOnEnable = false;
	public bool isIdleState = false;
	
	private Vector3 _initialScale = new Vector3(1f, 1f, 1f);
	private Vector2 _initialAnchoredPosition = new Vector2(0f, 0f);
    private RectTransform _rectTransform;
    private bool _changesWereMade = false;
	
	private Vector3 _newScale = new Vector3(1f, 1f, 1f);
	private Vector2 _newAnchoredPosition = new Vector2(0f, 0f);
	/// <summary>
	/// Offset factor used by the last rescale; a non-zero value tells the next pass or revert to
	/// restore the initial anchored position.
	/// </summary>
	private float _verticalOffsetFactor;

    /// Called on awake, store initial values
    void Awake()
    {
        // Baseline captured once; every later scale is computed from it, so repeated calls don't
        // compound.
        _rectTransform = gameObject.GetComponent<RectTransform>();
        _newScale = _initialScale = _rectTransform.localScale;
        _initialAnchoredPosition = _rectTransform.anchoredPosition;
    }

    /// <summary>
    /// On first activation with rescaleOnEnable set, OnEnable has already rescaled; this second
    /// pass starts from the same baseline and gives the same result.
    /// </summary>
    void Start()
    {
		if (isIdleState)
		{
			return;
		}
		
		_TryBasicRescale();
	}

    void OnEnable()
    {
		if (isIdleState)
		{
			return;
		}
		
		if (rescaleOnEnable)
		{
			_TryBasicRescale();
		}
	}

	void _TryBasicRescale ()
	{
		if (DisplayQualityManager.GetAspectRatio() < IDEAL_WIDTH/IDEAL_HEIGHT)
		{
			// Example: an aspect ratio of 1.25 with the default 1440 gives 1920 / 1440 / 1.25 ≈
			// 1.067.
			float scaleFactor = Mathf.Abs(IDEAL_WIDTH / assetWidthHd / DisplayQualityManager.GetAspectRatio());
			
			// Factors within 0.001 of 1 count as no change and go to the revert path.
			if (scaleFactor > 1.001f)
			{
				_newScale = new Vector3( _initialScale.x * scaleFactor, _initialScale.y * scaleFactor , _initialScale.z);
            	_rectTransform.localScale = new Vector3(_newScale.x, _newScale.y, _newScale.z);
				
				// Undo a previous pass's offset so the object isn't left shifted if the new factor
				// turns out to be zero.
				if(Mathf.Abs(_verticalOffsetFactor) > 0.001f)
				{
	               _rectTransform.anchoredPosition = _initialAnchoredPosition;
				}
				
				_verticalOffsetFactor = verticalOffsetFactor;

				if(verticalOffsetFactorOverride != AnchorPresetOverride.doNotOverride)
				{
					// The enum's integer value is read as a percentage, so a value of -50 gives
					// -0.5.
					_verticalOffsetFactor = ((int)verticalOffsetFactorOverride)/100f;
				}

				if(Mathf.Abs(_verticalOffsetFactor) > 0.001f)
				{
		           // The shift grows with the extra scale: factor -0.5 and scale 1.067 give y ≈
		           // -0.5 × 1366 × 0.067 ≈ -45.5, and x becomes 0.
		           _rectTransform.anchoredPosition = new Vector2(0,  _verticalOffsetFactor * 1366f * (scaleFactor - 1f));
				}
	
				// Recorded even when no offset was applied, so it holds whatever position the
				// RectTransform has.
				_newAnchoredPosition = _rectTransform.anchoredPosition;

				_changesWereMade = true;
				
				if (showLogs)
				{
					AppUtilities.DiscardNoticeB("WideScreenScaler(): applied a " + scaleFactor + " scale to object " + gameObject.name);        		
				}
			}
			else
			{
				// Reverts only if this component changed the object earlier; otherwise its
				// existing values stay.
				if (_changesWereMade)
				{
	                _rectTransform.localScale = new Vector3(_initialScale.x, _initialScale.y, _initialScale.z);

					if(Mathf.Abs(_verticalOffsetFactor) > 0.001f)
					{
		               _rectTransform.anchoredPosition = _initialAnchoredPosition;
					}
					
					_newAnchoredPosition = _initialAnchoredPosition;
					_newScale = _initialScale;

					_changesWereMade = false;
					
					if (showLogs)
					{
						AppUtilities.DiscardNoticeB("WideScreenScaler(): reverted scale to original");
					}
				}
			}
		}
		else
		{
			// At or above 4:3, undo any earlier rescale.
			if (_changesWereMade)
			{
                _rectTransform.localScale = new Vector3(_initialScale.x, _initialScale.y, _initialScale.z);

				if(Mathf.Abs(_verticalOffsetFactor) > 0.001f)
				{
	               _rectTransform.anchoredPosition = _initialAnchoredPosition;
				}
				
				_newAnchoredPosition = _initialAnchoredPosition;
				_newScale = _initialScale;
				
				_changesWereMade = false;
				
				if (showLogs)
				{
					AppUtilities.DiscardNoticeB("WideScreenScaler(): reverted scale to original");
				}
			}
		}
	}	

	/// Return the new scale at any moment
	public Vector3 GetNewScale ()
	{
		return _newScale;
	}
	
	/// Return the new anchoredPosition at any moment
    public Vector2 GetNewAnchoredPosition()
    {
        return _newAnchoredPosition;
    }
    												



///
/// DIRECT* ACCESS TO INTERNAL (FOR CUSTOM EXTENSIONS)
///



	/// Check if the screen is too wide for the project
	public static bool ScreenIsTooWide(float idealWidthFactor_ = IDEAL_HEIGHT)
	{
		// True when the reported ratio is below 1920 / idealWidthFactor_, which is below 4:3 with
		// the default.
		if (DisplayQualityManager.GetAspectRatio() < IDEAL_WIDTH / idealWidthFactor_)
		{
			return true;
		}
		return false;
	}
	
    /// Static way to calculate directly the rescale factor for a specific object (see parameter listing)
    public static float CalculateNewScaleUtil(float idealHeight_ = IDEAL_HEIGHT)
    {
        // Scales a unit vector, so the x component is the bare factor.
        return CalculateNewScaleUtil(new Vector3(1f, 1f, 1f), idealHeight_).x;
    }

    /// Static way to calculate directly the rescale factor for a specific object (see parameter listing)
    public static Vector3 CalculateNewScaleUtil(Vector3 objectInitialScale_, float idealHeight_ = IDEAL_HEIGHT)
    {
        // This 4:3 gate is fixed and does not follow idealHeight_; z is never scaled.
        if (DisplayQualityManager.GetAspectRatio() < 4f / 3f)
        {
            float v = Mathf.Abs(IDEAL_WIDTH / idealHeight_ / DisplayQualityManager.GetAspectRatio());

            if (v > 1.001f)
            {
                if (showLogs)
                {
                    AppUtilities.DiscardNoticeB("WideScreenScaler.CalculateNewScaleUtil(): returned a " + v + " scale");
                }

                return new Vector3(objectInitialScale_.x * v, objectInitialScale_.y * v, objectInitialScale_.z);
            }
        }

        return objectInitialScale_;
    }
}
