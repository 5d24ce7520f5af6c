/*
 * Fades a UI object in each time it is enabled and hides it either after a fade-out or at once,
 * while counting how long it has been shown. Awake caches the CanvasGroup that OnEnable and the
 * fade routines tween. Each fading hide kills running tweens, fades alpha to 0 over 0.25 seconds,
 * then deactivates the object. The timer resets on enable and grows in Update, and its many
 * getters all return that same value. The pointer queries pass this object to AppUtilities,
 * testing either for an ended touch or for the pointer.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SaveCutsceneButtonManager : MonoBehaviour
{
	private const float FADE_IN_DURATION = 0.5f;
	private const float FADE_OUT_DURATION = 0.25f;

	private CanvasGroup canvasGroup;

	/// <summary>
	/// Seconds since the object was last enabled. Update does not run while the object is inactive,
	/// so the count pauses then.
	/// </summary>
	private float visibilityTime;

	public bool IsPointerOverCanvas()
	{
		return AppUtilities.IsTouchEndedOverObject(base.gameObject);
	}

	private void Update()
	{
		visibilityTime += Time.deltaTime;
	}

	private IEnumerator FadeOutThenHideRoutine()
	{
		if (null != canvasGroup)
		{
			// Killing first stops a fade-in still running from OnEnable from competing with the
			// fade-out.
			canvasGroup.DOKill();
			canvasGroup.DOFade(0f, FADE_OUT_DURATION);
		}

		// Waits the tween's own duration so deactivation comes when alpha has reached 0.
		yield return new WaitForSeconds(FADE_OUT_DURATION);

		gameObject.SetActive(false);
	}

	public bool IsTouchOverCanvas()
	{
		return AppUtilities.IsTouchEndedOverObject(base.gameObject);
	}

	public bool IsMouseOverCanvas()
	{
		return AppUtilities.IsPointerOverObject(base.gameObject);
	}

	public float GetElapsedSeconds()
	{
		return visibilityTime;
	}

	public float GetTimer()
	{
		return visibilityTime;
	}

	private IEnumerator FadeOutHideRoutine()
	{
		if (null != canvasGroup)
		{
			canvasGroup.DOKill();
			canvasGroup.DOFade(0f, FADE_OUT_DURATION);
		}

		yield return new WaitForSeconds(FADE_OUT_DURATION);

		gameObject.SetActive(false);
	}

	public float GetFadeTimer()
	{
		return visibilityTime;
	}

	public bool IsTouchOverGroup()
	{
		return AppUtilities.IsTouchEndedOverObject(base.gameObject);
	}

	public void OnClickDeactivate()
	{
		// Deactivates at once, with no fade.
		StartCoroutine(ClickDeactivateRoutine());
	}

	public bool IsMouseOverGroup()
	{
		return AppUtilities.IsPointerOverObject(base.gameObject);
	}

	public float GetCurrentTime()
	{
		return visibilityTime;
	}

	public float GetHideTimer()
	{
		return visibilityTime;
	}

	public bool IsPointerOverGroup()
	{
		return AppUtilities.IsTouchEndedOverObject(base.gameObject);
	}

	public void Hide()
	{
		StartCoroutine(HideRoutine());
	}

	public void OnHideRequested()
	{
		StartCoroutine(HideRequestedRoutine());
	}

	public bool IsMousePointerOverObject()
	{
		return AppUtilities.IsPointerOverObject(base.gameObject);
	}

	private void Awake()
	{
		// Without a CanvasGroup this stays null, and every fade step checks for that, so the
		// object then appears and disappears without fading.
		canvasGroup = gameObject.GetComponent<CanvasGroup>();
	}

	public bool IsTouchPointerOverObject()
	{
		return AppUtilities.IsTouchEndedOverObject(base.gameObject);
	}

	public bool IsMouseOverButton()
	{
		return AppUtilities.IsPointerOverObject(base.gameObject);
	}

	public bool IsPointerOverButton()
	{
		return AppUtilities.IsTouchEndedOverObject(base.gameObject);
	}

	private void OnDestroy()
	{
		if (null != canvasGroup)
		{
			// Kills tweens still on the group, completing them first, so none outlives this
			// object.
			canvasGroup.DOKill(true);
		}
	}

	public float GetShownTime()
	{
		return visibilityTime;
	}

	private IEnumerator DeactivateRoutine()
	{
		gameObject.SetActive(false);
		yield break;
	}

	public float GetIdleTime()
	{
		return visibilityTime;
	}

	public bool IsMouseOverTarget()
	{
		return AppUtilities.IsPointerOverObject(base.gameObject);
	}

	public float GetLifetime()
	{
		return visibilityTime;
	}

	public float GetVisibilityTime()
	{
		return visibilityTime;
	}

	public bool IsPointerOverTarget()
	{
		return AppUtilities.IsTouchEndedOverObject(base.gameObject);
	}

	public float GetRemainingTime()
	{
		return visibilityTime;
	}

	/// <summary>
	/// The same fade-then-deactivate sequence as FadeOutThenHideRoutine, started by Hide and
	/// ScheduleHide.
	/// </summary>
	private IEnumerator HideRoutine()
	{
		if (null != canvasGroup)
		{
			canvasGroup.DOKill();
			canvasGroup.DOFade(0f, FADE_OUT_DURATION);
		}

		yield return new WaitForSeconds(FADE_OUT_DURATION);

		gameObject.SetActive(false);
	}

	private IEnumerator HideRequestedRoutine()
	{
		gameObject.SetActive(false);
		yield break;
	}

	private IEnumerator ClickDeactivateRoutine()
	{
		gameObject.SetActive(false);
		yield break;
	}

	private void Start()
	{
	}

	public void RequestFadeOutHide()
	{
		StartCoroutine(FadeOutHideRoutine());
	}

	public void RequestFadeOutDeactivate()
	{
		// Runs the same fade-out path as RequestFadeOutHide.
		StartCoroutine(FadeOutHideRoutine());
	}

	public void ScheduleDeactivateWhenDone()
	{
		StartCoroutine(DeactivateRoutine());
	}

	public void ScheduleHide()
	{
		StartCoroutine(HideRoutine());
	}

	public void ScheduleFadeOutThenHide()
	{
		StartCoroutine(FadeOutThenHideRoutine());
	}

	private void OnEnable()
	{
		// Restarting here makes every timer getter measure only the current showing.
		visibilityTime = 0f;
		if (null != canvasGroup)
		{
			// Alpha is forced to 0 before fading to 1, so each showing starts invisible even when
			// an instant hide left the group opaque.
			canvasGroup.alpha = 0f;
			canvasGroup.DOFade(1f, FADE_IN_DURATION);
		}
	}

	public void RequestDeactivate()
	{
		StartCoroutine(DeactivateRoutine());
	}

	public bool IsTouchOverButton()
	{
		return AppUtilities.IsTouchEndedOverObject(base.gameObject);
	}

	public bool IsPointerOverPanel()
	{
		return AppUtilities.IsTouchEndedOverObject(base.gameObject);
	}

	public float GetTimeSinceStart()
	{
		return visibilityTime;
	}

	public void RequestFadeOutThenHide()
	{
		StartCoroutine(FadeOutThenHideRoutine());
	}
}
