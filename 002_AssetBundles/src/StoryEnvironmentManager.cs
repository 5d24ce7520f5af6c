/*
 * Pans, zooms and flips a story background with DOTween, and lowers the emission of its particle
 * effects on weaker devices. Horizontal and vertical panning each remember the last requested
 * position and shift the RectTransform cached in Awake by a distance derived from the size enums,
 * returning the tween duration so callers can wait. Zoom in and zoom out scale the transform and
 * run a stored callback when finished; the matching Set...Params call must come before the zoom it
 * should affect. Static helpers turn script strings into speed and position enums.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219

/// <summary>
/// ExecuteInEditMode makes Awake and OnDestroy run in the editor too, so environmentRect is also
/// cached outside play mode.
/// </summary>
[ExecuteInEditMode]
public class StoryEnvironmentManager : MonoBehaviour
{
	public List<string> mappings;
	/// <summary>
	/// While this stays at one, SetPosition returns 0 without moving or recording a new position;
	/// environmentSizeVertical does the same for SetPositionVertical.
	/// </summary>
	public ResolutionTier environmentSize = ResolutionTier.one;
	public DeviceResolution environmentSizeVertical = DeviceResolution.one;

	/// <summary>
	/// Each pan is measured from this stored value, so it must match where the rect actually sits.
	/// </summary>
	private HorizontalAlignment currentPosition = HorizontalAlignment.center;
	private VerticalPosition currentPositionVertical = VerticalPosition.center;

	private float zoomInDuration = 0.5f;
	private float zoomOutDuration = 0.5f;
	private float zoomInEnd = 1f;
	private float zoomOutStart = 1f;

	private TweenCallback zoomInCallback;
	private TweenCallback zoomOutCallback;

	/// <summary>
	/// Holds -1 until SetOnDemandResourcesCheckpointIndex stores a value.
	/// </summary>
	private int onDemandResourcesCheckpointIndex = -1;

	private RectTransform environmentRect;

	/// <summary>
	/// OptimizeParticleSystems fills this once; while it holds entries, later calls to that method
	/// skip all work. OnDestroy clears it.
	/// </summary>
	private List<GameObject> allObjects = new List<GameObject>();

	private int assetBundleFolderIndex;
	private string assetBundleName = "";

	/// <summary>
	/// 	Sets handles for ZoomIn.
	/// </summary>
	/// <param name="callback"> Handle to be executed when zoom in is finished. </param>
	public void ZoomIn(TweenCallback callback = null)
	{
		zoomInCallback = callback;
		Vector3 end = new Vector3(zoomInEnd, zoomInEnd, 1f);
		// The tween starts from the current scale, including any earlier Flip or zoom, and keeps z
		// at 1.
		transform.DOScale(end, zoomInDuration).OnComplete(OnZoomInFinished);
	}

	/// <summary>
	/// 	Sets handles for when ZoomIn is finished.
	/// </summary>
	private void OnZoomInFinished()
	{
		if (null != zoomInCallback)
		{
			zoomInCallback();
		}
	}

	/// <summary>
	/// 	Sets parameters for ZoomIn.
	/// </summary>
	/// <param name="end"> Zoom end value. </param>
	/// <param name="duration"> Zoom duration. </param>
	public void SetZoomInParams(float end, float duration)
	{
		zoomInDuration = duration;
		zoomInEnd = end;
	}

	/// <summary>
	/// 	Performs zoom out.
	/// </summary>
	/// <param name="callback"> Execute when zoom out is finished. </param>
	public void ZoomOut(TweenCallback callback = null)
	{
		zoomOutCallback = callback;

		// The scale jumps to zoomOutStart first, so a zoom out always begins there rather than at
		// the current scale.
		transform.localScale = new Vector3(zoomOutStart, zoomOutStart, 1f);
		Vector3 end = new Vector3(1f, 1f, 1f);

		transform.DOScale(end, zoomOutDuration).OnComplete(OnZoomOutFinished);
	}

	/// <summary>
	/// 	Executes the zoom out completion.
	/// </summary>
	private void OnZoomOutFinished()
	{
		// Sets the scale to exactly 1 before the callback runs.
		transform.localScale = new Vector3(1f, 1f, 1f);

		if (null != zoomOutCallback)
		{
			zoomOutCallback();
		}
	}

	/// <summary>
	/// 	Resets the zoom.
	/// </summary>
	public void ResetZoom()
	{
		// Passing false kills without completing, so a pending OnZoomInFinished or
		// OnZoomOutFinished does not run.
		transform.DOKill(false);
		transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// 	Sets the zoom out parameters.
	/// </summary>
	/// <param name="end"> The end zoom value. </param>
	/// <param name="duration"> The zoom duration. </param>
	public void SetZoomOutParams(float end, float duration)
	{
		zoomOutDuration = duration;
		// The value passed as end becomes the scale ZoomOut starts from; ZoomOut always ends at 1.
		zoomOutStart = end;
	}

	/// <summary>
	/// 	Awake.
	/// </summary>
	private void Awake()
	{
		// When present, the RectTransform is the same component as transform, so DOKill on either
		// reaches tweens started on the other.
		environmentRect = gameObject.GetComponent<RectTransform>();
	}

	private void Start()
	{

	}

	/// <summary>
	/// 	Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		if (null != environmentRect)
		{
			// Stops any pan still running on this object before it goes away.
			environmentRect.DOKill();
		}

		allObjects.Clear();
	}

	/// <summary>
	/// 	Sets position and tween type for the Position.
	/// </summary>
	/// <returns> Animation duration. </returns>
	/// <param name="position"> Desired position. </param>
	/// <param name="moveSpeed"> Tween type. </param>
	/// <param name="easeMethod"> Tween easeMethod. </param>
	public float SetPosition(HorizontalAlignment position, TextSpeed moveSpeed, Ease easeMethod)
	{
		if (environmentSize == ResolutionTier.one)
		{
			return 0f;
		}

		if (position == currentPosition)
		{
			return 0f;
		}

		HorizontalAlignment sourcePosition = currentPosition;
		currentPosition = position;

		// Passing true completes the running pan, which puts the rect at that pan's target first,
		// so the new offset is added to the intended position rather than a midway one.
		environmentRect.DOKill(true);

		// Integer math: the size value minus 768, divided by four, times the step difference
		// between the two enum values. For example, a size value of 1536 gives 192 per step, and
		// moving from value 2 to value 0 shifts by +384.
		int shiftAmount = ((int) environmentSize - 768) / 4 * ((int) sourcePosition - (int) currentPosition);
		// Duration grows with the distance: a 384 shift with a speed value of 50 gives
		// 384*50/10000 = 1.92 seconds. The absolute value keeps it positive for negative shifts.
		float duration = Mathf.Abs(shiftAmount * (int) moveSpeed / 10000.0f);

		// The snapping flag makes DOTween round the anchored position to whole numbers while
		// moving.
		environmentRect.DOAnchorPos(environmentRect.anchoredPosition + new Vector2(shiftAmount, 0f), duration, true).SetEase(easeMethod);

		return duration;
	}

	/// <summary>
	/// 	Sets position and tween for position shifting vertically.
	/// </summary>
	/// <returns> Animation duration as float. </returns>
	/// <param name="position"> Desired position. </param>
	/// <param name="moveSpeed"> Move speed as Story move speed. </param>
	/// <param name="easeMethod"> Custom ease method, <see cref="Ease"/>. </param>
	public float SetPositionVertical(VerticalPosition position, TextSpeed moveSpeed, Ease easeMethod)
	{
		if (environmentSizeVertical == DeviceResolution.one)
		{
			return 0f;
		}

		if (position == currentPositionVertical)
		{
			return 0f;
		}

		VerticalPosition sourcePosition = currentPositionVertical;
		currentPositionVertical = position;

		environmentRect.DOKill(true);

		// Same math as SetPosition, using 1366 as the base and moving along y instead of x.
		int shiftAmount = ((int) environmentSizeVertical - 1366) / 4 * ((int) sourcePosition - (int) currentPositionVertical);
		float duration = Mathf.Abs(shiftAmount * (int) moveSpeed / 10000.0f);

		environmentRect.DOAnchorPos(environmentRect.anchoredPosition + new Vector2(0f, shiftAmount), duration, true).SetEase(easeMethod);

		return duration;
	}

	public string GetAssetBundleName()
	{
		return assetBundleName;
	}

	public int GetAssetBundleFolderIndex()
	{
		return assetBundleFolderIndex;
	}

	/// <summary>
	/// 	Flips the environment horizontally.
	/// </summary>
	/// <param name="scaleRate"> The scale rate. </param>
	public void Flip(float scaleRate)
	{
		// Replaces the whole scale, which discards any zoom and resets y and z to 1.
		transform.localScale = new Vector3(scaleRate, 1f, 1f);
	}

	public void SaveSceneAndAssetBundleName( string assetBundleName, int folderIndex )
	{
		this.assetBundleName   = assetBundleName;
		assetBundleFolderIndex = folderIndex;
	}

	public void SetOnDemandResourcesCheckpointIndex( int onDemandResourcesCheckpointIndex )
	{
		this.onDemandResourcesCheckpointIndex = onDemandResourcesCheckpointIndex;
	}

	public int GetOnDemandResourcesCheckpointIndex()
	{
		return onDemandResourcesCheckpointIndex;
	}

	// Optimize particle systems based on device quality
	public void OptimizeParticleSystems()
	{
		try
		{
			// Only low-end, mid-end or legacy-mode devices change anything; on other tiers
			// allObjects stays empty.
			if (DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd || DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.midEnd || DeviceTierUtility.IsLegacyMode())
			{
				// The hierarchy is gathered and adjusted only while the list is empty, so emission
				// rates are not reduced again on later calls.
				if (allObjects.Count == 0)
				{
					FindAllObjectsInChildren(gameObject);

					for (int i = 0; i < allObjects.Count; i++)
					{
						// Each name is matched case-insensitively as a substring, so a name like
						// Campfire_01 matches "fire". The root object is included as well.
						if (allObjects[i].name.ToLowerInvariant().Contains("steam") || allObjects[i].name.ToLowerInvariant().Contains("fog") || allObjects[i].name.ToLowerInvariant().Contains("mist") || allObjects[i].name.ToLowerInvariant().Contains("dust") || allObjects[i].name.ToLowerInvariant().Contains("fire") || allObjects[i].name.ToLowerInvariant().Contains("smoke") || allObjects[i].name.ToLowerInvariant().Contains("ember") || allObjects[i].name.ToLowerInvariant().Contains("puff") || allObjects[i].name.ToLowerInvariant().Contains("flame") || allObjects[i].name.ToLowerInvariant().Contains("rain") || allObjects[i].name.ToLowerInvariant().Contains("leaves") || allObjects[i].name.ToLowerInvariant().Contains("spark") || allObjects[i].name.ToLowerInvariant().Contains("lightning") || allObjects[i].name.ToLowerInvariant().Contains("blizzard"))
						{
							ParticleSystem particleSystem = allObjects[i].GetComponent<ParticleSystem>();

							if (null != particleSystem)
							{
								ParticleSystem.EmissionModule emission = particleSystem.emission;

								// Low-end or legacy mode: the steam, fog and mist group is cut
								// hardest, and every other matched effect is halved.
								if (DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.lowEnd || DeviceTierUtility.IsLegacyMode())
								{
									if (allObjects[i].name.ToLowerInvariant().Contains("steam") || allObjects[i].name.ToLowerInvariant().Contains("fog") || allObjects[i].name.ToLowerInvariant().Contains("mist"))
									{
										// The rate is quartered and then capped at 5: 40 becomes
										// 10 and then 5, while 12 becomes 3. Only the curve's
										// constant is read, and assigning a float makes the curve
										// constant.
										emission.rateOverTime = emission.rateOverTime.constant / 4f;

										if (emission.rateOverTime.constant > 5f)
										{
											emission.rateOverTime = 5f;
										}
									}
									else
									{
										emission.rateOverTime = emission.rateOverTime.constant / 2f;
									}
								}
								else if (DeviceTierUtility.GetPrimaryDeviceTier() == GraphicsQualityTier.midEnd)
								{
									// Mid-end halves only these six groups; fire, smoke, dust,
									// rain and the other matched names keep their rate.
									if (allObjects[i].name.ToLowerInvariant().Contains("steam") || allObjects[i].name.ToLowerInvariant().Contains("fog") || allObjects[i].name.ToLowerInvariant().Contains("mist") || allObjects[i].name.ToLowerInvariant().Contains("ember") || allObjects[i].name.ToLowerInvariant().Contains("leaves") || allObjects[i].name.ToLowerInvariant().Contains("spark"))
									{
										emission.rateOverTime = emission.rateOverTime.constant / 2f;
									}
								}
							}
						}
					}
				}
			}
		}
		catch (System.Exception ex)
		{
			// The exception is logged and not rethrown, so any rates already changed stay changed.
			AppUtilities.LogExceptionWithPrefix(ex);
		}
	}

	/// <summary>
	/// Matches the whole string case-insensitively without trimming; unknown text falls back to
	/// normal, and a null string throws on ToLowerInvariant.
	/// </summary>
	public static TextSpeed StringToStoryEnvironmentMoveSpeed(string sting)
	{
		if (sting.ToLowerInvariant().Equals("immediate"))
		{
			return TextSpeed.immediate;
		}

		if (sting.ToLowerInvariant().Equals("normal"))
		{
			return TextSpeed.normal;
		}

		if (sting.ToLowerInvariant().Equals("fast"))
		{
			return TextSpeed.fast;
		}

		if (sting.ToLowerInvariant().Equals("slow"))
		{
			return TextSpeed.slow;
		}

		if (sting.ToLowerInvariant().Equals("talk"))
		{
			return TextSpeed.talk;
		}

		if (sting.ToLowerInvariant().Equals("cosmic"))
		{
			return TextSpeed.cosmic;
		}

		if (sting.ToLowerInvariant().Equals("slower"))
		{
			return TextSpeed.slower;
		}

		if (sting.ToLowerInvariant().Equals("slowest"))
		{
			return TextSpeed.slowest;
		}
		return TextSpeed.normal;
	}

	/// <summary>
	/// Whole-string, case-insensitive match; any other text, including differently spaced forms
	/// like "left center", gives center.
	/// </summary>
	public static HorizontalAlignment StringToStoryEnvironmentPosition(string sting)
	{
		if (sting.ToLowerInvariant().Equals("left"))
		{
			return HorizontalAlignment.left;
		}

		if (sting.ToLowerInvariant().Equals("leftcenter"))
		{
			return HorizontalAlignment.leftCenter;
		}

		if (sting.ToLowerInvariant().Equals("center"))
		{
			return HorizontalAlignment.center;
		}

		if (sting.ToLowerInvariant().Equals("rightcenter"))
		{
			return HorizontalAlignment.rightCenter;
		}

		if (sting.ToLowerInvariant().Equals("right"))
		{
			return HorizontalAlignment.right;
		}

		return HorizontalAlignment.center;
	}

	/// <summary>
	/// Uses the same rules as the horizontal parser: unknown text gives center, and null throws.
	/// </summary>
	public static VerticalPosition StringToStoryEnvironmentPositionVertical(string sting)
	{
		if (sting.ToLowerInvariant().Equals("bottom"))
		{
			return VerticalPosition.bottom;
		}

		if (sting.ToLowerInvariant().Equals("bottomcenter"))
		{
			return VerticalPosition.bottomCenter;
		}

		if (sting.ToLowerInvariant().Equals("center"))
		{
			return VerticalPosition.center;
		}

		if (sting.ToLowerInvariant().Equals("topcenter"))
		{
			return VerticalPosition.topCenter;
		}

		if (sting.ToLowerInvariant().Equals("top"))
		{
			return VerticalPosition.top;
		}

		return VerticalPosition.center;
	}

	/// <summary>
	/// Walks the tree depth-first, adding each parent before its children. It appends to allObjects
	/// without clearing it.
	/// </summary>
	public void FindAllObjectsInChildren(GameObject parent)
	{
		if (null != parent)
		{
			allObjects.Add(parent);

			for (int i = 0; i < parent.transform.childCount; i++)
			{
				FindAllObjectsInChildren(parent.transform.GetChild(i).gameObject);
			}
		}
	}
}
